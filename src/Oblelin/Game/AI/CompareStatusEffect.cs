/*
 * A condition that succeeds when two shared status-effect values are equal and fails otherwise. On
 * awake it resolves an AI character from the shared character variable, falling back to a
 * component on this object.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class CompareStatusEffect : Conditional
    {
        [SerializeField] 
        private SharedStatusEffectType m_activeStatusEffect;
        [SerializeField] 
        private SharedStatusEffectType m_statusEffectType;
        [SerializeField] 
        private SharedCharacterLogic m_character;
        private AICharacterLogic m_aiCharacterLogic;
        
        public override void OnAwake()
        {
            base.OnAwake();
            if (m_character.Value == null)
            {
                m_aiCharacterLogic = GetComponent<AICharacterLogic>();

                return;
            }

            // A shared character that is not an AICharacterLogic leaves this field null.
            m_aiCharacterLogic = m_character.Value as AICharacterLogic;
        }

        public override TaskStatus OnUpdate()
        {
            // Any two equal values pass, including two NONE values.
            if (m_activeStatusEffect.Value != m_statusEffectType.Value)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}

/*
 * A condition that reads the AI character's current status effect type into a shared variable. It
 * succeeds only when an effect is present and its type is not NONE. The character is resolved on
 * awake from the shared character variable or, failing that, from a component on this object.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class GetMostRecentStatusEffect : Conditional
    {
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
            // With no current effect the task fails, and the shared type keeps its previous value.
            if (m_aiCharacterLogic.CurrentStatusEffect == null)
            {
                return TaskStatus.Failure;
            }
            
            var se = m_aiCharacterLogic.CurrentStatusEffectType;
            
            // Written before the NONE check, so the variable is cleared to NONE on that failure.
            m_statusEffectType.Value = se;

            if (se != StatusEffectType.NONE)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}

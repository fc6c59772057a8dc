/*
 * Generic base for behaviour-tree conditions that need a typed character. It resolves the
 * character once on awake, from a shared variable or, if that is empty, from a component on the
 * same object.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class CharacterConditional<T> : Conditional where T : BaseCharacterLogic
    {
        [SerializeField] 
        private SharedCharacterLogic m_character = null;

        protected T Character { get; private set; }

        public override void OnAwake()
        {
            base.OnAwake();
            if (m_character.Value != null)
            {
                // The as cast gives null when the shared character is not a T, which leaves
                // Character null.
                Character = m_character.Value as T;
                
                return;
            }
            
            Character = GetComponent<T>();
            // Writing the found component back lets later tasks that read the same shared variable
            // reuse it.
            m_character.Value = Character;
        }
    }
}

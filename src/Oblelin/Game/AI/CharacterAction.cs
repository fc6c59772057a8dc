/*
 * Base for behavior-tree actions that need a character logic of type T, resolved once in OnAwake.
 */
namespace Oblelin.Game.AI
{
    using global::Game.General.Scripts.Player.Base;
    using UnityEngine;

    public abstract class CharacterAction<T> : BehaviorDesigner.Runtime.Tasks.Action where T: BaseCharacterLogic
    {
        [SerializeField] private SharedCharacterLogic m_character;

        protected T Character { get; private set; }

        public override void OnAwake()
        {
            base.OnAwake();

            // A value already in the shared variable is reused through an as-cast, so a logic of
            // another type leaves Character null. Otherwise the component on this object is
            // fetched and stored in the shared variable for other tasks that use it.
            if (m_character.Value != null)
            {
                Character = m_character.Value as T;
            }
            else
            {
                Character = GetComponent<T>();
                m_character.Value = Character;
            }
        }
    }
}

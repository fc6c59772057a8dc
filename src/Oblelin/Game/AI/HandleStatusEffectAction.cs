/*
 * Base for the status-effect actions. It finds the AI character, fires the hit and attack-cancel
 * animator triggers on start, and records the character's current status effect. Subclasses end
 * their task once that recorded effect is no longer the current one or its time runs out.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class HandleStatusEffectAction : Action
    {
        private static readonly int STUN_TRIGGER = Animator.StringToHash("Hit");
        [SerializeField] private bool m_useHitAnimation = true;
        [SerializeField] private SharedCharacterLogic m_character;
        
        protected AICharacterLogic Character;
        protected IStatusEffect m_statusEffect;
        
        public override void OnAwake()
        {
            base.OnAwake();

            // An unset shared character falls back to the AICharacterLogic on this object. A set
            // value of another type becomes null through the cast.
            if (m_character.Value == null)
            {
                Character = GetComponent<AICharacterLogic>();
                return;
            }
            
            Character = m_character.Value as AICharacterLogic;
        }

        protected bool HasStatusEffect() => m_statusEffect != null;

        public override void OnStart()
        {
            base.OnStart();
            
            if (m_useHitAnimation)
            {
                Character.Animator.SetTrigger(STUN_TRIGGER);
            }
            Character.Animator.SetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            // Recorded after the triggers fire. Subclasses compare this against
            // CurrentStatusEffect to detect a replacement.
            m_statusEffect = Character.CurrentStatusEffect;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Clears a Hit trigger the animator has not yet consumed, so it cannot fire after the
            // task ends.
            Character.Animator.ResetTrigger(STUN_TRIGGER);
        }
    }
}

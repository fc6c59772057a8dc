/*
 * Drives an AI character's animator from movement input. Move turns a 2D axis into a speed, stores
 * it and writes it to the animator float named by m_speedParam. Awake caches the AIMovementLogic
 * on the same object. Direction, rotation, turn and run support are no-ops or false here; the
 * virtual members let subclasses supply them.
 */
using Oblelin.Engine;
using Game.General.Scripts.Player.Base;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public class AIAnimationLogic : BaseAnimationLogic
    {
        /// <summary>
        /// Animator parameter id (a hashed id, not a name) that Move writes the speed to.
        /// </summary>
        [SerializeField] protected int m_speedParam;
        protected float m_speed;
        protected AIMovementLogic m_movementLogic;

        public virtual bool HasTurnAnimations => false;
        public virtual bool HasRunAnimations => false;
        public virtual float SpeedMultiplier { get; set; }

        public float Speed => m_speed;

        public virtual void Move(Vector2 axis)
        {
            // Only the length counts, not the direction: axis (0.6, 0.8) gives speed 1.
            m_speed = axis.magnitude;
            Animator.SetFloat( m_speedParam, m_speed );
        }

        private void Awake()
        {
            m_movementLogic = GetComponent<AIMovementLogic>();
        }

        public virtual void SetDirection( Vector3 dir, bool fullRotation = true ) { }
        public virtual void SetRotation( float rotation, bool lerp = true ) { }

        public void DisableParam( string name ) => Animator.SetBool( name, false );
        public void EnableParam( string name ) => Animator.SetBool( name, true );
    }

}

/*
 * Forwards a 2D normalized velocity to the animator as two float parameters, one per axis, each
 * addressed by an integer ID set in the inspector.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class Free2DMoveAnimationLogic : AIAnimationLogic
    {
        [SerializeField]
        protected int m_normalizedVelocityXParam;
        [SerializeField]
        protected int m_normalizedVelocityYParam;

        public override void Move(Vector2 normalizedVelocity)
        {
            Animator.SetFloat(m_normalizedVelocityXParam, normalizedVelocity.x);
            Animator.SetFloat(m_normalizedVelocityYParam, normalizedVelocity.y);
        }
    }
}

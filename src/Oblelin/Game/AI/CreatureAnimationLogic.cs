/*
 * Creature animation logic that finds its AIMovementLogic on wake and fires the serialized death
 * trigger when Die is called.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CreatureAnimationLogic : RootMotionAIAnimationLogic
    {
        [SerializeField] 
        private int m_deathHash;

        private void Awake()
        {
            m_movementLogic = GetComponent<AIMovementLogic>();
        }
        
        public void Die()
        {
            Animator.SetTrigger(m_deathHash);
        }
    }
}

/*
 * On leaving its animator state, dispatches its configured worm state in that animator's context,
 * which reaches the WormAnomalyLogic listening on the same animator.
 */
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class WormStateBehaviour : StateMachineBehaviour
    {
        [SerializeField] private WormAnomalyLogic.WormState m_state;
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            EventBus.WithContext(animator).Dispatch<WormAnomalyLogic.WormState>(WormEvents.WORM_STATE_CHANGED, m_state);
        }
    }
}

/*
 * Sets a CanvasGroup's raycast blocking and interactability when a UI event selects an entry,
 * either immediately or after the entry's delay.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class CanvasGroupRaycastTween : ReactorData
    {
        [SerializeField] private bool m_blocksRaycasts;
        [SerializeField] private bool m_interactable;
        [Min(0)] [SerializeField] private float m_delay;

        public bool BlockRaycast => m_blocksRaycasts;
        public bool Interactable => m_interactable;
        public float Delay => m_delay;
    }

    [AddComponentMenu("UI/Reactors/CanvasGroup raycast Reactor")]
    public class CanvasGroupRaycastReactor : UIEventReactor<CanvasGroupRaycastTween, CanvasGroup>
    {
        protected override void Apply(CanvasGroupRaycastTween data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            // A delay of zero or less, or an instant event, applies both flags now. For example,
            // Delay 0.5 on a non-instant event sets them half a second later.
            if (instant || data.Delay <= 0)
            {
                Target.blocksRaycasts = data.BlockRaycast;
                Target.interactable = data.Interactable;
            }
            else
            {
                // The flag assignment is chained after the delay. The process tracks the task
                // returned by UnityContinueWith, not the bare delay.
                process.Add(UITaskUtils.SecondsDelay(data.Delay, cancellationToken)
                    .UnityContinueWith(() =>
                    {
                        Target.blocksRaycasts = data.BlockRaycast;
                        Target.interactable = data.Interactable;
                    }));
            }
        }
    }
}

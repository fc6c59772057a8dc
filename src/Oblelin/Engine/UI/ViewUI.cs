/*
 * Base view that holds one datum and redraws it through Refresh. Setup(data) keeps the base
 * equality check and then refreshes instantly. The process overload always releases and sets the
 * data again, notifying listeners on the given process before it refreshes, and updates of a held
 * ViewData also end in Refresh.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// One to one UI controller. 
    /// With a fixed data and inner representation logic.
    /// </summary>
    [DefaultExecutionOrder(-2)]
    public abstract class ViewUI<TData> : DataReceiver<TData>, IAnimatedSetupable<TData>
    {
        [SerializeField]
        private bool m_autoRefreshOnEnable = false;

        protected abstract void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken);

        protected override void OnDataSet(TData data) { }
        protected override void OnDataRelease(TData data) { }

        public override void Setup(TData data)
        {
            base.Setup(data);
            // Refresh also runs when the base skipped equal data, which forces a redraw, and when
            // invalid data was rejected while older data is still held.
            if (HasData)
            {
                Refresh(AnimationFactory.None, true, default);
            }
        }

        public System.Threading.Tasks.Task SetupAndWait(TData data, System.Threading.CancellationToken cancellationToken = default)
        {
            var process = AnimationFactory.Create();
            // Not instant, so the returned task waits for the refresh's animations.
            Setup(data, process, false, cancellationToken);
            return process.Wait();
        }

        public void Setup(TData data, IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken = default)
        {
            if (!IsValid(data))
                return;

            // There is no equality check here, so the same data is still released and set again,
            // which runs OnDataRelease, OnDataSet and the listeners once more.
            ReleaseData();
            SetData(data, instant, process);
            Refresh(process, instant, cancellationToken);
        }

        protected sealed override void OnDataUpdated(IAnimationProcess process, bool instant = false)
        {
            Refresh(process, instant, default);
        }

        /// <summary>
        /// With auto refresh on, held data is shown again at once whenever the view is enabled.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (m_autoRefreshOnEnable && HasData)
            {
                Refresh(AnimationFactory.None, true, default);
            }
        }

        protected virtual void OnDisable() { }
    }
}

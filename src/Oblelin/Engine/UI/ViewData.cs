using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Display data that tells bound receivers to refresh through DataUpdated.
    /// </summary>
    public abstract class ViewData : IValidable
    {
        public UIAnimationEvent DataUpdated = new UIAnimationEvent();

        /// <summary>
        /// Build view display data. Get current processed value.
        /// </summary>
        protected abstract void Refresh(IAnimationProcess process, bool instant);

        /// <summary>
        /// Whether the data is valid for display.
        /// </summary>
        public abstract bool IsValid { get; }

        public void Update(IAnimationProcess process, bool instant = false)
        {
            // Refresh the data
            Refresh(process, instant);

            DataUpdated.Dispatch(process, instant);
        }

        bool IValidable.IsValid() => IsValid;
    }
}

/*
 * Base for components that hold one datum and tell listeners when it changes. The generic class
 * tracks the datum with a separate has-data flag and releases the old datum before storing a new
 * one. It notifies listeners after each set or clear, and subscribes to a ViewData datum's
 * DataUpdated event so that its updates reach OnDataUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public abstract class DataReceiver : MonoBehaviour, IDataReceiver
    {
        private List<DataChangeDelegate> m_listeners = new List<DataChangeDelegate>();

        public abstract bool HasData { get; }

        public void RegisterDataChange(DataChangeDelegate listener)
        {
            m_listeners.Add(listener);
        }

        public void ReleaseDataChange(DataChangeDelegate listener)
        {
            m_listeners.Remove(listener);
        }

        protected void DispatchDataChanged(bool instant, IAnimationProcess process)
        {
            // The count is read once, so listeners added during a dispatch are not called in that
            // pass.
            var count = m_listeners.Count;
            for (var i = 0; i < count; i++)
            {
                m_listeners[i](instant, process);
            }
        }
    }

    public abstract class DataReceiver<TData> : DataReceiver, ISetupable<TData>, IClearable<TData>, IDataGettable<TData>, IPooled
    {
        /// <summary>
        /// Kept separately because default(TData), such as 0 or null, can itself be held data.
        /// </summary>
        private bool m_hasData;
        [System.NonSerialized]
        private TData m_data;

        protected abstract void OnDataSet(TData data);
        protected abstract void OnDataRelease(TData data);
        public virtual bool ExecuteInEditor => false;

        public sealed override bool HasData => m_hasData;
        public TData Data => m_data;

        protected virtual bool IsValid(TData data) => true;

        public virtual void Setup(TData data)
        {
            if (!IsValid(data))
                return;

            // Equal data that is already held is ignored, so repeated calls do not release, notify
            // or resubscribe again; a change is applied instantly on a new animation process.
            if (!m_hasData || !EqualityComparer<TData>.Default.Equals(data, Data))
            {
                ReleaseData();
                SetData(data, true, AnimationFactory.Create());
            }
        }

        public void Clear(bool instant, IAnimationProcess process)
        {
            ReleaseData();
            OnClear(instant, process);
            // Listeners are notified even when nothing was held.
            DispatchDataChanged(instant, process);
        }

        protected void ReleaseData()
        {
            if (HasData)
            {
                // Unsubscribing happens before OnDataRelease; m_data is then reset through
                // ClearData, which gives default unless overridden.
                if(Data is ViewData viewData)
                {
                    viewData.DataUpdated.RemoveListener(OnDataUpdated);
                }
                OnDataRelease(m_data);
            }
            m_hasData = false;
            m_data = ClearData();
        }

        protected void SetData(TData data, bool instant, IAnimationProcess process)
        {
            m_data = data;
            m_hasData = true;
            OnDataSet(m_data);
            // Listeners run after OnDataSet, so they see the subclass already prepared for the new
            // data.
            DispatchDataChanged(instant, process);
            if (data is ViewData viewData)
            {
                viewData.DataUpdated.AddListener(OnDataUpdated);
            }
        }

        protected virtual void OnDataUpdated(IAnimationProcess process, bool instant) { }

        protected virtual TData ClearData()
        {
            return default;
        }

        public void Refresh()
        {
            if(HasData && IsValid(Data))
            {
                // Runs the update path again without animation, and only while the held data still
                // passes IsValid.
                OnDataUpdated(AnimationFactory.None, false);
            }
        }

        public void OnStore()
        {
            // Returning to a pool clears instantly, so a reused instance starts empty and
            // unsubscribed.
            Clear(true, AnimationFactory.None);
        }

        protected virtual void OnClear(bool instant, IAnimationProcess process) { }
    }
}

/*
 * Base widgets that hold a data item and notify listeners when it is bound or released. The
 * untyped base keeps the listener list. DataWidget<T> stores the value and calls OnDataSet and
 * OnDataRelease as a pair, guarded by a registered flag. It rebinds on enable, unbinds on disable,
 * and forgets the data when stored via OnStore.
 */
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public abstract class DataWidget : UIWidget, IDataReceiver, IPooled
    {
        private List<DataChangeDelegate> m_listeners = new List<DataChangeDelegate>();

        public abstract bool HasData { get; }

        public abstract void OnStore();

        public void RegisterDataChange(DataChangeDelegate listener)
            => m_listeners.Add(listener);

        public void ReleaseDataChange(DataChangeDelegate listener)
            => m_listeners.Remove(listener);

        protected void DispatchDataChanged(bool instant, IAnimationProcess process)
        {
            // Count is read once, so listeners added during dispatch are not called in this round.
            var count = m_listeners.Count;
            for (int i = 0; i < count; i++)
            {
                m_listeners[i].Invoke(instant, process);
            }
        }
    }

    public abstract partial class DataWidget<T> : DataWidget, ISetupable<T>
    {
        private T m_data = default;
        private bool m_hasData = false;
        private bool m_registered = false;

        public T Data => m_data;
        public override bool HasData => m_hasData;

        /// <summary>
        /// The old binding is released first, firing a change if one existed, then the new data is
        /// bound and a second change is dispatched. The no-op process means any tasks listeners add
        /// are dropped.
        /// </summary>
        public void Setup(T data)
        {
            ReleaseData();
            SetData(data);
            DispatchDataChanged(false, AnimationFactory.None);
        }

        protected abstract void OnDataSet(T data);
        protected abstract void OnDataRelease(T data);

        private void OnEnable()
        {
            // Data kept across a disable is bound again on enable; otherwise the widget is reset
            // to having no data.
            if (m_hasData && IsValid)
            {
                SetData(m_data);
            }
            else
            {
                m_hasData = false;
                m_data = default;
            }
            // Unity's OnEnable and OnDisable are private here, so subclasses hook in through
            // OnMonoEnable and OnMonoDisable.
            OnMonoEnable();
        }

        private void OnDisable()
        {
            ReleaseData();
            OnMonoDisable();
        }

        private void SetData(T data)
        {
            m_data = data;
            m_hasData = true;

            // Null data still sets HasData but is never passed to OnDataSet. m_registered stops
            // OnDataSet from running twice without a release in between.
            if (m_data != null && !m_registered)
            {
                m_registered = true;
                OnDataSet(m_data);
            }
        }

        private void ReleaseData()
        {
            // Only an actual binding is released, so each OnDataRelease matches one earlier
            // OnDataSet.
            if (m_hasData && m_registered)
            {
                m_registered = false;
                OnDataRelease(m_data);
                DispatchDataChanged(false, AnimationFactory.None);
            }
        }

        /// <summary>
        /// Unlike OnDisable, this also clears the stored data, so a later enable does not bind it
        /// again.
        /// </summary>
        public override void OnStore()
        {
            ReleaseData();
            m_hasData = false;
            m_data = default;
        }

        protected virtual void OnMonoEnable() { }
        protected virtual void OnMonoDisable() { }
    }
}

/*
 * Turns its source data into a TData sequence through ExtractData and renders it through a
 * DataList, passing FilterList's Filter as the item filter. Filter updates rebuild the list only
 * while data is held, because the rebuild listener is registered when data is set and released
 * when it is released.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public abstract class DataListView<TSource, TData, TPrefab> : ViewUI<TSource>, IValidable where TPrefab : Component
    {
        [SerializeField]
        private DataList<TData, TPrefab> m_instanceList;

        [SerializeField]
        private FilterList<TData> m_filter;

        bool IValidable.IsValid() => m_instanceList.IsValid();

        protected override void OnDataSet(TSource data)
        {
            base.OnDataSet(data);

            m_filter.Register(RefreshList);
        }

        protected override void OnDataRelease(TSource data)
        {
            base.OnDataRelease(data);

            m_filter.Release(RefreshList);
        }

        protected sealed override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            RefreshList();
        }

        protected abstract bool AlwaysRefreshSetup { get; }

        private void RefreshList()
        {
            // The override is set on every rebuild because DataList.Clear, run from OnDisable,
            // drops it; fillAmount 0 means no blank rows are added.
            m_instanceList.SetSetupOverride(Setup);
            m_instanceList.Set(ExtractData(Data), 0, m_filter.Filter, AlwaysRefreshSetup);
        }

        protected abstract void Setup(TPrefab view, TData data);

        protected override void OnDisable()
        {
            base.OnDisable();

            m_instanceList.Clear();
        }

        protected abstract IEnumerable<TData> ExtractData(TSource source);
    }
}

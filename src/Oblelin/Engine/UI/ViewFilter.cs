/*
 * Filters that decide whether an item of type TOther is shown. ViewFilter<TData, TOther> holds
 * filter data that the static Filter and ClearFilter set across a GameObject's hierarchy, and each
 * change raises OnFilterDataUpdate so that listeners query IsValid again. FilterList combines
 * several filters for DataListView, registers its rebuild callback on all of them and accepts an
 * item only when every filter does.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// The UI filter. The constraint of view representation.
    /// </summary>
    public abstract class ViewFilter<TOther> : MonoBehaviour
    {
        /// <summary>
        /// Will be called when internal data was refreshed.
        /// </summary>
        public event System.Action OnFilterDataUpdate;

        protected void UpdateFilter()
        {
            OnFilterDataUpdate?.Invoke();
        }

        public abstract bool IsValid(TOther filteredItem);
    }

    public abstract class ViewFilter<TData, TOther> : ViewFilter<TOther>, IViewFilter<TData>
    {
        [SerializeField]
        private bool m_hideIfNoData = false;

        private bool m_hasData = false;
        private TData m_data;

        protected abstract bool ApplyFilter(TData data, TOther filterItem);

        public static void Filter(GameObject gameObject, TData filterData)
        {
            // Every IViewFilter<TData> found under the GameObject through ComponentCache receives
            // the same filter data.
            var viewFilters = ComponentCache<IViewFilter<TData>>.GetComponentsInChildren(gameObject);
            var count = viewFilters.Count;
            for (var i = 0; i < count; i++)
            {
                viewFilters[i].SetFilterData(filterData);
            }
        }

        public static void ClearFilter(GameObject gameObject)
        {
            var viewFilters = ComponentCache<IViewFilter<TData>>.GetComponentsInChildren(gameObject);
            var count = viewFilters.Count;
            for (var i = 0; i < count; i++)
            {
                viewFilters[i].ClearFilterData();
            }
        }

        public void SetFilterData(TData data)
        {
            m_data = data;
            m_hasData = true;
            // The data is stored before the event is raised, so listeners that query IsValid again
            // see the new value.
            UpdateFilter();
        }

        public void ClearFilterData()
        {
            m_hasData = false;
            m_data = default;
            UpdateFilter();
        }

        public override bool IsValid(TOther filterItem)
        {
            if (m_hasData)
            {
                return ApplyFilter(m_data, filterItem);
            }
            else
            {
                // Without filter data every item passes, unless m_hideIfNoData hides them all.
                return !m_hideIfNoData;
            }
        }
    }

    [System.Serializable]
    public class FilterList<TOther>
    {
        [SerializeField]
        private ViewFilter<TOther>[] m_filters;

        public void Register(System.Action onUpdate)
        {
            for(var i = 0; i < m_filters.Length; i ++)
            {
                // Delegate removal in Release matches by target and method, so passing the same
                // method group, as DataListView does, detaches the callback.
                m_filters[i].OnFilterDataUpdate += onUpdate;
            }
        }

        public void Release(System.Action onUpdate)
        {
            for (var i = 0; i < m_filters.Length; i ++)
            {
                m_filters[i].OnFilterDataUpdate -= onUpdate;
            }
        }

        public bool Filter(TOther filterItem)
        {
            // Stops at the first filter that rejects; an empty array accepts every item.
            for(var i = 0; i < m_filters.Length; i ++)
            {
                if(!m_filters[i].IsValid(filterItem))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

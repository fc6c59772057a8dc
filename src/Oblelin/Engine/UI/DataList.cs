/*
 * Keeps a ListView's children in step with a data sequence, with one instance per distinct data
 * item in m_instances and blank instances that pad the list up to fillAmount. Set finds the items
 * that were shown before but have vanished or are now filtered out, and removes their instances
 * while recording their sibling slots. It then creates or sets up again the instances for the
 * remaining items in input order and places the blanks after them. Initialize wipes every
 * collection before a Set, and Clear also drops the setup override.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class DataList<TData, TPrefab> : IValidable where TPrefab : Component
    {
        [SerializeField]
        private ListView m_listView;
        [SerializeField]
        private TPrefab m_prefab;
        [SerializeField]
        private bool m_broadcastEmpty;
        [SerializeField]
        private bool m_dispatchIndex;
        [SerializeField]
        private bool m_animateShow;
        [SerializeField]
        private bool m_animateHide;

        private System.Action<TPrefab, TData> m_setupOverride;

        public TPrefab Prefab => m_prefab;

        /// <summary>
        /// Between Set calls this holds the full previous input, filtered items included; inside
        /// Set it is reused as the set of data whose instances must go.
        /// </summary>
        private HashSet<TData> m_currentData = new HashSet<TData>();
        /// <summary>
        /// Keyed by data, so an item that appears twice in the input shares a single instance.
        /// </summary>
        private Dictionary<TData, TPrefab> m_instances = new Dictionary<TData, TPrefab>();
        private List<TPrefab> m_emptyInstances = new List<TPrefab>();
        /// <summary>
        /// Sibling indices of the instances removed during the current Set, which are stepped over
        /// when later instances are positioned.
        /// </summary>
        private Queue<int> m_removedIndexQueue = new Queue<int>();

        public bool IsValid() => m_listView != null && m_prefab != null;

        public GameObject ListRoot => m_listView.gameObject;

        public void Refresh(IAnimationProcess process, bool instant)
        {
            var index = 0;
            // Only data instances are visited; blank padding instances are never refreshed, and an
            // instance that does not implement IRefreshable is logged instead.
            foreach (var setup in m_instances)
            {
                if (setup.Value is IRefreshable refreshable)
                {
                    refreshable.Refresh(process, instant);
                }
                else
                {
                    Debug.LogError($"Cannot refresh UI object {setup.Value}, it's not {nameof(IRefreshable)}.", setup.Value);
                }
                index++;
            }
        }

        public void SetSetupOverride(System.Action<TPrefab, TData> setupOverride)
        {
            m_setupOverride = setupOverride;
        }

        private TPrefab Add(TData data, bool forceSetup)
        {
            // Known data returns its existing instance, set up again only when forceSetup is true;
            // new data gets a fresh instance, added instantly unless m_animateShow is set.
            if (!m_instances.TryGetValue(data, out var instance))
            {
                instance = m_listView.Add(m_prefab, !m_animateShow);
                Setup(instance, data);

                m_instances.Add(data, instance);
                return instance;
            }
            else
            {
                if (forceSetup)
                {
                    Setup(instance, data);
                }
            }
            return instance;
        }

        public void Initialize(IEnumerable<TData> dataList, int fillAmount = 0, System.Func<TData, bool> filter = null)
        {
            m_listView.Clear();
            m_instances.Clear();
            m_emptyInstances.Clear();
            m_currentData.Clear();

            Set(dataList, fillAmount, filter);
        }

        /// <summary>
        /// Static, so one buffer is shared by every DataList with the same type arguments; it holds
        /// the converted buffer only for the length of one Set call.
        /// </summary>
        private static List<TData> m_cache = new List<TData>(10);
        public void Set<TBufferData>(DynamicBuffer<TBufferData> dataList, System.Func<TBufferData, TData> converter, int fillAmount, System.Func<TData, bool> filter = null, bool refreshSetup = false) where TBufferData : struct
        {
            m_cache.Clear();
            for (var i = 0; i < dataList.Length; i++)
            {
                m_cache.Add(converter(dataList[i]));
            }
            Set(m_cache, fillAmount, filter, refreshSetup);
        }

        public void Set(IEnumerable<TData> dataList, int fillAmount = 0, System.Func<TData, bool> filter = null, bool refreshSetup = false)
        {
            // Example: previous {A,B,C} and new [B,C,D] leave {A}; items the filter rejects are
            // added next, so their instances are removed as well. dataList is enumerated several
            // times in this method, so it must yield the same items on each pass.
            m_currentData.ExceptWith(dataList);

            if (filter != null)
            {
                foreach (var data in dataList)
                {
                    if (!filter(data))
                    {
                        m_currentData.Add(data);
                    }
                }
            }

            // Check removed data
            m_removedIndexQueue.Clear();
            TPrefab instance;
            foreach (var remove in m_currentData)
            {
                if (m_instances.TryGetValue(remove, out instance))
                {
                    m_removedIndexQueue.Enqueue(instance.transform.GetSiblingIndex());
                    m_listView.Remove(instance, !m_animateHide);
                }
                m_instances.Remove(remove);
            }

            // Add and update
            var listIndex = new DataListIndex();
            // listIndex counts the rows shown, data rows then blanks, and is what rows receive
            // when m_dispatchIndex is set; index is the sibling position and also steps over
            // removed slots. Example: with a removed instance at slot 0, the first kept item goes
            // to sibling 1 while its listIndex stays 0.
            listIndex.Index = 0;
            var index = 0;
            TPrefab dataInstance;
            foreach (var add in dataList)
            {
                // Filtered data gets no instance
                if (filter != null && !filter(add))
                {
                    continue;
                }

                // Skip the slots of removed instances
                while (m_removedIndexQueue.Count > 0 && m_removedIndexQueue.Peek() == index)
                {
                    index++;
                    m_removedIndexQueue.Dequeue();
                }

                // Every existing instance is set up again with its data on each Set, not only the
                // new ones.
                dataInstance = Add(add, true);
                dataInstance.transform.SetSiblingIndex(index);

                if(m_dispatchIndex)
                {
                    // Update index
                    dataInstance.ISetup(listIndex, SetupParameter.CloseDispatch());
                }

                // Index increased
                listIndex.Index++;

                index++;
            }

            // Example: fillAmount 5 with 3 shown items gives 2 blanks; fillAmount 0, or more items
            // than fillAmount, gives 0 and removes every blank.
            var extraAmount = Mathf.Max(0, fillAmount - listIndex.Index);
            // Trim excess empty instances
            for (var i = m_emptyInstances.Count - 1; i >= extraAmount; i--)
            {
                m_listView.Remove(m_emptyInstances[i], true);
                m_emptyInstances.RemoveAt(i);
            }

            // Add missing empty instances
            for (var i = m_emptyInstances.Count; i < extraAmount; i++)
            {
                var emptyInstance = m_listView.Add(m_prefab, true);
                m_emptyInstances.Add(emptyInstance);
            }
            // Clear existing empty instances
            TPrefab blankInstance;
            for (var i = 0; i < m_emptyInstances.Count; i++)
            {
                // Skip the slots of removed instances
                while (m_removedIndexQueue.Count > 0 && m_removedIndexQueue.Peek() == index)
                {
                    index++;
                    m_removedIndexQueue.Dequeue();
                }

                blankInstance = m_emptyInstances[i];
                if (m_dispatchIndex)
                {
                    // Update index
                    blankInstance.ISetup(listIndex, SetupParameter.CloseDispatch());
                }
                blankInstance.transform.SetSiblingIndex(index);
                // Blanks sit after the data rows and are cleared, with m_broadcastEmpty passed as
                // the clear's flag.
                blankInstance.IClearData<TData>(m_broadcastEmpty);
                
                index++;
                listIndex.Index++;
            }

            m_currentData.Clear();
            // The unfiltered input is stored so that the next Set can detect items that disappear
            // or become filtered.
            m_currentData.UnionWith(dataList);
        }

        private void Setup(TPrefab instance, TData data)
        {
            // A setup override replaces the default broadcast setup for both new and re-set
            // instances.
            if (m_setupOverride != null)
            {
                m_setupOverride(instance, data);
            }
            else
            {
                instance.ISetup(data, SetupParameter.Broadcast());
            }
        }

        public void Clear()
        {
            m_listView.Clear();
            m_currentData.Clear();
            m_instances.Clear();
            m_emptyInstances.Clear();
            m_removedIndexQueue.Clear();

            // Dropping the override here means owners such as DataListView must set it again
            // before each Set.
            m_setupOverride = null;
        }
    }
}

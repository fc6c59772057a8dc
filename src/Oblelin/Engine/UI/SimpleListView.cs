/*
 * Obsolete widget list that takes elements from the shared UIPool using one serialized prefab,
 * shows them on Add and hides them before returning them. Removal has two phases: the element
 * leaves m_actualUsedComponents at once and waits in m_removing until LateRemove stores it. That
 * happens right away for instant removal, or after Hide completes otherwise. LateRemove only acts
 * on elements still in m_removing, so a pending continuation does nothing once ForceRefreshElement
 * or BeforeHidden has cleared them. Showing the list shows all live elements instantly; hiding
 * snaps pending and live elements hidden.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    [Obsolete]
    public class SimpleListView : UIWidget
    {
        /// <summary>
        /// Serialized so elements placed in the editor count as live; OnMonoAwake registers them
        /// with the pool under the prefab.
        /// </summary>
        [SerializeField] private List<UIWidget> m_actualUsedComponents = new List<UIWidget>(0);
        /// <summary>
        /// Elements whose removal has started: they are out of the live list but not yet stored in
        /// the pool.
        /// </summary>
        private List<UIWidget> m_removing = new List<UIWidget>();
        [SerializeField]
        private UIWidget m_elementPrefab;
        public event Action OnItemRemovedAnimationEnded;

        public int Count => m_actualUsedComponents.Count;
        public UIWidget this[int index] => m_actualUsedComponents[index];

        /// <summary>
        /// Finishes all pending removals at once by hiding and storing each parked element.
        /// OnItemRemovedAnimationEnded is not raised for them, and their later LateRemove calls
        /// find nothing to do.
        /// </summary>
        public void ForceRefreshElement(int amount)
        {
            for (int i = 0; i < m_removing.Count; i++)
            {
                m_removing[i].HideInstant();
                UIPool.Instance.Store(m_removing[i], true);
            }
            m_removing.Clear();
        }

        public UIWidget Add(bool instant = false)
        {
            UIWidget item = UIPool.Instance.Get<UIWidget>(m_elementPrefab, transform);
            m_actualUsedComponents.Add(item);
            if (instant)
            {
                item.ShowInstant();
            }
            else
            {
                item.Show();
            }
            return item;
        }

        public void Clear()
        {
            foreach (var toRemove in m_actualUsedComponents)
            {
                toRemove.HideInstant();
                UIPool.Instance.Store(toRemove,true);
            }
            m_actualUsedComponents.Clear();
        }

        public void Remove(UIWidget instance, bool instant = false)
        {
            // List.Remove returns false for an element that is not live, which is only logged. An
            // instant removal still parks the element in m_removing so LateRemove's membership
            // check passes.
            if (m_actualUsedComponents.Remove(instance))
            {
                if (instant)
                {
                    instance.HideInstant();
                    m_removing.Add(instance);
                    LateRemove(instance);
                }
                else
                {
                    m_removing.Add(instance);
                    // LateRemove is chained onto the hide task, so the element is stored only
                    // after its hide animation ends.
                    instance.Hide().UnityContinueWith(() => LateRemove(instance));
                }
            }
            else
            {
                Debug.LogError($"listview_{gameObject.name} does not contains {instance.name}, remove failed");
            }
        }

        public void Remove(int index, bool instant = false)
        {
            if (index < 0 || index >= m_actualUsedComponents.Count)
            {
                Debug.LogError($"{index} is invalid for SimpleListView", gameObject);
                return;
            }
            var toRemove = m_actualUsedComponents[index];
            m_actualUsedComponents.RemoveAt(index);
            if (instant)
            {
                toRemove.HideInstant();
                m_removing.Add(toRemove);
                LateRemove(toRemove);
            }
            else
            {
                m_removing.Add(toRemove);
                toRemove.Hide().UnityContinueWith(() => LateRemove(toRemove));
            }
        }

        /// <summary>
        /// Out-of-range indexes return silently. The list entries are swapped and the two objects
        /// trade sibling positions, so the hierarchy order follows. For siblings 2 and 5, moving
        /// the second to 2 pushes the first to 3, and moving it to 5 then restores an exact swap.
        /// </summary>
        public void InnerSwap(int indexA, int indexB)
        {
            if (indexA < 0 || indexA > m_actualUsedComponents.Count - 1 || indexB < 0 || indexB > m_actualUsedComponents.Count - 1)
            {
                return;
            }
            var value = m_actualUsedComponents[indexA];
            var siblingA = value.transform.GetSiblingIndex();
            var siblingB = m_actualUsedComponents[indexB].transform.GetSiblingIndex();
            m_actualUsedComponents[indexA] = m_actualUsedComponents[indexB];
            m_actualUsedComponents[indexB] = value;
            m_actualUsedComponents[indexA].transform.SetSiblingIndex(siblingA);
            m_actualUsedComponents[indexB].transform.SetSiblingIndex(siblingB);
        }

        public int IndexOf(UIWidget instance)
        {
            return m_actualUsedComponents.IndexOf(instance);
        }

        /// <summary>
        /// Live elements appear instantly with the list instead of each running its own show
        /// animation.
        /// </summary>
        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            for (int i = 0; i < m_actualUsedComponents.Count; i++)
            {
                m_actualUsedComponents[i].ShowInstant();
            }
        }

        /// <summary>
        /// Pending removals are hidden and dropped from m_removing without being stored, so their
        /// queued LateRemove calls skip them.
        /// </summary>
        protected override void BeforeHidden()
        {
            base.BeforeHidden();
            // hide instantly
            for (int i = 0; i < m_removing.Count; i++)
            {
                m_removing[i].HideInstant();
            }
            m_removing.Clear();

            for (int i = 0; i < m_actualUsedComponents.Count; i++)
            {
                m_actualUsedComponents[i].HideInstant();
            }
        }

        private void LateRemove(UIWidget element)
        {
            if (m_removing.Contains(element))
            {
                m_removing.Remove(element);
                UIPool.Instance.Store(element, true);
                OnItemRemovedAnimationEnded?.Invoke();
            }
        }

        /// <summary>
        /// Registers the editor-placed elements with the pool under m_elementPrefab, so Clear and
        /// removal can store them like elements taken from the pool.
        /// </summary>
        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();
            for (int i = 0; i < m_actualUsedComponents.Count; i++)
            {
                UIPool.Instance.RegisterToPool(m_elementPrefab, m_actualUsedComponents[i]);
            }
        }
    }
}

/*
 * Manages red dots for the rows of a ListView and parents them all under one container rect. On
 * enable, it binds every row that carries an IListViewReddotSpawner and follows rows as they are
 * added or removed. Each bound spawner creates and returns dots through this container's SpawnDot
 * and DestrotyDot, which take dots from UIPool and store them back. Every frame, Update asks each
 * enabled spawner to spawn if needed, then moves its dot back onto the option's target, because
 * rows can move while their dots live elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Oblelin.Engine.UI.Reddot
{
    public class ListViewReddotUIContainer : MonoBehaviour
    {
        [SerializeField]
        private ListView m_targetListView;

        /// <summary>
        /// Filled at runtime by Regist and the list events, and cleared on disable.
        /// </summary>
        [SerializeField]
        List<IListViewReddotSpawner> m_targets = new List<IListViewReddotSpawner>();

        /// <summary>
        /// Parent for every spawned dot, which keeps dots outside the row hierarchy.
        /// </summary>
        [SerializeField]
        RectTransform m_container;

        private void Update()
        {
            // The count is cached before the loop. The loop body only spawns and positions dots
            // and does not change m_targets.
            int count = m_targets.Count;
            ReddotUI dot = null;
            IListViewReddotSpawner spawner = null;

            for (int i = 0; i < count; i++)
            {
                spawner = m_targets[i];
                if (spawner.enabled)
                {
                    spawner.SpawnIfContextActivated(false);
                    // The dot is not a child of its row, so its position is reapplied each frame
                    // to follow the target.
                    dot = spawner.DotInstance;

                    if (dot == null)
                    {
                        continue;
                    }

                    var dotOption = spawner.DotOption;

                    UIUtility.SetUIElementPosition(dot.ReddotRectTransfrom, dotOption.PostionOffsetType, dotOption.DotPivot, dotOption.PositionTarget, dotOption.ExtraPositionOffset);
                }
            }
        }

        private void OnEnable()
        {
            // Rows that already exist are bound here, and later rows are bound through
            // OnElementAdded.
            Regist();
            m_targetListView.OnElementAdded += OnListElementAdded;
            m_targetListView.OnElementRemoved += OnListElementRemoved;
        }

        private void OnDisable()
        {
            m_targetListView.OnElementAdded -= OnListElementAdded;
            m_targetListView.OnElementRemoved -= OnListElementRemoved;
            // Events are unsubscribed first, then every spawner is unbound, so no new bindings
            // happen while releasing.
            Release();
        }

        private void Regist()
        {
            var listCount = m_targetListView.Count;
            IListViewReddotSpawner spawner = null;
            for (int i = 0; i < listCount; i++)
            {
                // Rows without a spawner component are skipped.
                if (m_targetListView[i].TryGetComponent(out spawner))
                {
                    spawner.BindContainer(SpawnDot, DestrotyDot);
                    m_targets.Add(spawner);
                }
            }
        }


        private void Release()
        {
            int count = m_targets.Count;

            for (int i = 0; i < count; i++)
            {
                // Dots that are showing are not destroyed here; the spawners only lose their
                // delegates.
                m_targets[i].UnbindContainer();
            }

            m_targets.Clear();
        }

        private void OnListElementAdded(Component added)
        {
            if (added.TryGetComponent(out IListViewReddotSpawner spawner))
            {
                m_targets.Add(spawner);
                spawner.BindContainer(SpawnDot, DestrotyDot);
            }
        }

        private void OnListElementRemoved(Component removed)
        {
            // The spawner is unbound before it leaves the list, so it can no longer call into this
            // container.
            if (removed.TryGetComponent(out IListViewReddotSpawner spawner))
            {
                spawner.UnbindContainer();
                m_targets.Remove(spawner);
            }
        }

        private ReddotUI SpawnDot(ReddotUIOption options, bool instant)
        {
            // The dot comes from the pool under m_container and is shown before Setup is applied.
            ReddotUI dot = MonoSingleton<UIPool>.Instance.Get(options.DotPrefab, m_container);
            if (instant)
            {
                dot.ShowInstant();
            }
            else
            {
                dot.Show();
            }

            ReddotUIOption option = ReddotUIOption.GetUpdatedOption(options);
            dot.Setup(option);

            // Uses the updated option's offset type, pivot and extra offset, but takes the target
            // from the option passed in.
            UIUtility.SetUIElementPosition(dot.ReddotRectTransfrom, option.PostionOffsetType, option.DotPivot, options.PositionTarget, option.ExtraPositionOffset);

            return dot;
        }

        private void DestrotyDot(ReddotUI dot, bool instant)
        {
            if (instant)
            {
                dot.HideInstant();
            }
            else
            {
                dot.Hide();
            }

            // The dot is hidden before it goes back to the pool, and the instant flag is passed to
            // both steps.
            MonoSingleton<UIPool>.Instance.Store(dot, instant);
        }
    }

    public abstract class ListViewReddotUISpawner<TData> : ListViewDataPairReddotUISpawner<TData, TData>
    {
        /// <summary>
        /// Sealed so that the source data is always the lookup key.
        /// </summary>
        protected sealed override TData TargetData => SourceData;
    }
}

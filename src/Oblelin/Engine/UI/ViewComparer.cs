/*
 * Compares the data that a target view shows with compare data supplied from outside. Compare
 * stores the compare data, dispatches the Comparing event, applies the comparison when the target
 * already holds valid data, and passes the compare data to m_compareDataViews. While the comparer
 * is enabled it also listens to the target's data changes, so a later change of target data runs
 * the comparison again, until Clear ends it. The extension methods send Compare or ClearCompare to
 * every IViewComparer of one compare type under a GameObject.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Receive data from a view and compare it with input.
    /// </summary>
    public abstract class ViewComparerBase<TCompareData> : MonoBehaviour, IViewComparer<TCompareData>
    {
        public abstract void Clear(bool instant, IAnimationProcess process);

        public abstract void Compare(TCompareData compareData, bool instant, IAnimationProcess process);
    }

    public abstract partial class ViewComparer<TViewData, TCompareData> : ViewComparerBase<TCompareData>, IValidable, IUIEventProvider, IUIBuiltinEventProvider, IPooled
    {
        [SerializeField]
        private ViewUI<TViewData> m_target;
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        [SerializeField]
        private DataReceiver<TCompareData>[] m_compareDataViews;

        /// <summary>
        /// True from Compare until Clear; the stored compare data is only applied while this is
        /// set.
        /// </summary>
        private bool m_hasData;
        private TCompareData m_compareData;

        public UIEventDispatcher Dispatcher => m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        UIEvent IUIBuiltinEventProvider.BuiltInEvents => UIEvent.Comparing;

        /// <summary>
        /// Fails when the dispatcher or target is missing or when any entry of m_compareDataViews
        /// is null.
        /// </summary>
        public bool IsValid() =>
            m_dispatcher != null &&
                m_target != null &&
                m_compareDataViews.FindIndex(v => v == null) < 0;

        private void OnEnable()
        {
            Log($"{this}: Registering {m_target}");
            // Registration is paired with release in OnDisable, which also clears instantly so
            // that a re-enabled comparer starts with no comparison.
            m_target.RegisterDataChange(OnDataChanged);
        }

        private void OnDisable()
        {
            Log($"{this}: Unregistering {m_target}");
            m_target.ReleaseDataChange(OnDataChanged);
            Clear(true, AnimationFactory.None);
        }

        private void OnDataChanged(bool instant, IAnimationProcess process)
        {
            // Compare data that implements IValidable and reports itself invalid ends the
            // comparison instead of being applied.
            if (m_compareData is IValidable validCompareData && !validCompareData.IsValid())
            {
                Clear(instant, process);
                return;
            }

            // Comparing is dispatched as true only when both the target and this comparer hold
            // data, and only then is the comparison applied.
            process.Add(m_dispatcher.Dispatch(UIEvent.Comparing, m_hasData && m_target.HasData, instant));
            if (m_hasData && m_target.HasData)
            {
                Log($"{this}: Comparing {m_target.Data} with {m_compareData}");
                ApplyComparison(m_target.Data, m_compareData, instant, process);
            }
        }

        public override void Clear(bool instant, IAnimationProcess process)
        {
            Log($"{this}: Clear comparison");
            m_hasData = false;
            // Only the comparison state is reset here; m_compareDataViews keep the data they were
            // last given.
            process.Add(m_dispatcher.Dispatch(UIEvent.Comparing, false, instant));
            ClearComparison(instant, process);
        }

        public override void Compare(TCompareData compareData, bool instant, IAnimationProcess process)
        {
            Log($"{this}: Comparing {(m_target.HasData ? m_target.Data.ToString() : "None")} with {m_compareData}");
            // Set even when the target has no data yet, so the comparison is applied once the
            // target's data arrives through OnDataChanged.
            m_hasData = true;
            m_compareData = compareData;
            process.Add(m_dispatcher.Dispatch(UIEvent.Comparing, m_target.HasData, instant));
            if (m_target.HasData)
            {
                // Target data that IsDataValid rejects leaves Comparing dispatched as true but
                // skips ApplyComparison.
                if (IsDataValid(m_target.Data))
                {
                    ApplyComparison(m_target.Data, compareData, instant, process);
                }
            }

            // The compare data views are set up whether or not a comparison was applied.
            m_compareDataViews.Setup(compareData);
        }

        void IPooled.OnStore()
        {
            // Returning to a pool ends any comparison instantly.
            Clear(true, AnimationFactory.None);
        }

        protected abstract void ApplyComparison(TViewData sourceData, TCompareData compareData, bool instant, IAnimationProcess process);
        protected abstract void ClearComparison(bool instant, IAnimationProcess process);

        private void Log(string log)
        {
        }
    }

    public static class ViewComparerExtensions
    {
        public static System.Threading.Tasks.Task Compare<TData>(this Component component, TData data, bool instant = false)
        {
            return component.gameObject.Compare(data, instant);
        }

        public static System.Threading.Tasks.Task Compare<TData>(this GameObject gameObject, TData data, bool instant = false)
        {
            // A process of its own collects every comparer's animation, and the returned task
            // completes when that process finishes; inactive children are included.
            var process = AnimationFactory.Create();
            var comparers = gameObject.GetComponentsInChildren<IViewComparer<TData>>(true);
            foreach (var comparer in comparers)
            {
                comparer.Compare(data, instant, process);
            }

            return process.Wait();
        }

        public static void Compare<TData>(this Component component, TData data, bool instant, IAnimationProcess process)
        {
            component.gameObject.Compare(data, instant, process);
        }

        public static void Compare<TData>(this GameObject gameObject, TData data, bool instant, IAnimationProcess process)
        {
            var comparers = gameObject.GetComponentsInChildren<IViewComparer<TData>>(true);
            foreach (var comparer in comparers)
            {
                // Each comparer runs in its own try block, so one that throws is logged and the
                // rest still compare on the shared process.
                try
                {
                    comparer.Compare(data, instant, process);
                }
                catch(Exception e)
                {
                    Debug.LogException(e, comparer as UnityEngine.Object);
                }
            }
        }

        public static void ClearCompare<TData>(this GameObject gameObject, bool instant, IAnimationProcess process)
        {
            // Comparers are found through ComponentCache here rather than GetComponentsInChildren.
            var filters = ComponentCache<IViewComparer<TData>>.GetComponentsInChildren(gameObject);
            var count = filters.Count;
            for (var i = 0; i < count; i++)
            {
                filters[i].Clear(instant, process);
            }
        }

        public static void ClearCompare<TData>(this Component component, bool instant, IAnimationProcess process)
        {
            ClearCompare<TData>(component.gameObject, instant, process);
        }
    }
}

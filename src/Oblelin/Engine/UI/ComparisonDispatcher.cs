using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Utility class for cascading comparison changes that dont affect the main <see cref="ViewUI{TData}.Data"/>.
    /// This means that any Targets will be evaluated using the main Data; but allows extra actions to be dispatched.
    /// </summary>
    public class ComparisonDispatcher<TData> : ViewUI<TData>
    {
        /// <summary>
        /// The targets that we will be evaluating in this view.
        /// </summary>
        [SerializeField] ViewComparerBase<TData>[] m_targets;

        /// <summary>
        /// the hierarchy targets that we will be evaluating after everything.
        /// </summary>
        [SerializeField] GameObject[] m_hierarchyDispatch;

        /// <inheritdoc cref="ViewUI{TData}.Refresh(IAnimationProcess, bool, CancellationToken)"/>
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Comparers run first and register with the process. The hierarchy objects are
            // dispatched after them with the same Data.
            var length = m_targets.Length;
            for (int i = 0; i < length; i++)
            {
                m_targets[i].Compare(Data, instant, process);
            }

            length = m_hierarchyDispatch.Length;
            for (int i = 0; i < length; i++)
            {
                process.Add(m_hierarchyDispatch[i].Compare(Data, instant));
            }
        }
    }
}

/*
 * Displays the DataListIndex that a DataList dispatches to its rows as a 1-based number, so Index
 * 0 shows as 1.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class DataListIndexView : ViewUI<DataListIndex>
    {
        [SerializeField]
        private IntegerTextTarget m_indexText;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_indexText.Set(Data.Index + 1, process, instant);
        }
    }
}

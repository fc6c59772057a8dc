/*
 * On refresh, sets up every view in m_views with the held data and, when a tooltip is assigned,
 * gives it a binder that sets up the tooltip's object with the same data; on clear, the views are
 * cleared and the binder is removed.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Carry same data to multiple targets
    /// </summary>
    public class ViewDispatcher<TData> : ViewUI<TData>, IValidable
    {
        [SerializeField]
        private DataReceiver<TData>[] m_views;
        [SerializeField]
        private TooltipElement m_tooltip;
        [SerializeField]
        private bool m_tooltipBroadcast = true;

        bool IValidable.IsValid()
        {
            // Fails for a missing array or for any null entry before asking the subclass.
            if (m_views != null)
            {
                if (m_views.FindIndex(v => v == null) < 0)
                {
                    return IsValid();
                }
            }

            return false;
        }

        protected virtual bool IsValid() => true;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_views.Setup(Data);

            // Tooltip updating
            if(m_tooltip)
            {
                // The lambda reads Data when the tooltip invokes it, while instant and
                // cancellationToken stay fixed at this refresh; m_tooltipBroadcast picks Broadcast
                // over CloseDispatch.
                m_tooltip.SetBinder(go => go.ISetup(Data, 
                    m_tooltipBroadcast ? 
                        SetupParameter.Broadcast(instant, true, cancellationToken) :
                        SetupParameter.CloseDispatch(instant, false)));
                m_tooltip.OnDataSourceRefresh(instant, process);
            }
        }
        
        protected override void OnClear(bool instant, IAnimationProcess process)
        {
            base.OnClear(instant, process);
            m_views.Clear(process, instant);
            if(m_tooltip)
            {
                m_tooltip.SetBinder(null);
            }
        }
    }
}

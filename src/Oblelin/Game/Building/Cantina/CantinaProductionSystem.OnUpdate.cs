namespace Oblelin.Game.Building.Cantina
{
    public partial class CantinaProductionSystem
    {
        /// <summary>
        /// Each new day the orders are taken afresh from what employees and visitors prefer; the
        /// queues are filled from them when a module's deposit is used.
        /// </summary>
        protected override void OnUpdate()
        {
            m_employeeOrders.Clear();
            m_visitorOrders.Clear();
            CollectVisitorOrders(m_employeeQuery, m_employeeOrders);
            CollectVisitorOrders(m_visitorQuery, m_visitorOrders);
        }
    }
}

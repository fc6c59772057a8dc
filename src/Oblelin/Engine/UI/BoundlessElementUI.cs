using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// One reused element of a boundless list: ElementIndex is the data index it shows now (-1 for
    /// none), and Setup passes the data to the setups of its object and keeps it.
    /// </summary>
    public class BoundlessElementUI : MonoBehaviour, IUIElementInstanceIndex
    {
        private object m_data;
        private bool m_hasData;

        public int ElementIndex { get; set; } = -1;

        public bool TryGetData<TData>(out TData data)
        {
            if (m_hasData && m_data is TData current)
            {
                data = current;
                return true;
            }

            data = default;
            return false;
        }

        public void Setup<TData>(TData data)
        {
            m_data = data;
            m_hasData = true;
            gameObject.ISetup(data);
        }
    }
}

// Stand-in for UnityEngine.UI.LayoutElement: the sizes a UI element asks of its layout group, kept as set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour, ILayoutIgnorer
    {
        [SerializeField]
        private bool m_IgnoreLayout;

        [SerializeField]
        private float m_PreferredHeight = -1f;

        public virtual bool ignoreLayout
        {
            get => m_IgnoreLayout;
            set => m_IgnoreLayout = value;
        }

        public virtual float preferredHeight
        {
            get => m_PreferredHeight;
            set => m_PreferredHeight = value;
        }
    }
}

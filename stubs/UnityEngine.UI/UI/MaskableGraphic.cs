// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that masks may clip; nothing is drawn here.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        public bool maskable
        {
            get => m_Maskable;
            set => m_Maskable = value;
        }
    }
}

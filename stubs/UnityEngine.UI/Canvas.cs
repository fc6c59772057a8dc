// Stand-in for UnityEngine.Canvas: the root of a UI hierarchy and its render settings; nothing is drawn here.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public float referencePixelsPerUnit { get; set; } = 100f;

        public bool isRootCanvas
        {
            get
            {
                Transform parent = transform.parent;
                return parent == null || parent.GetComponentInParent<Canvas>() == null;
            }
        }

        /// <summary>
        /// Empty in this stub; Unity's ForceUpdateCanvases brings the layout and geometry of every
        /// canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }
}

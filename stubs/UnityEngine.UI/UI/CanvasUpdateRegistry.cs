// Stand-in for UnityEngine.UI.CanvasUpdateRegistry: rebuild requests are accepted; no layout is computed here.
namespace UnityEngine.UI
{
    public class CanvasUpdateRegistry
    {
        public static bool IsRebuildingLayout()
        {
            return false;
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
        }
    }
}

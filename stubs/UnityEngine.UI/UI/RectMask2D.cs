// Stand-in for UnityEngine.UI.RectMask2D: a mask that clips children to its rect; nothing is drawn here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class RectMask2D : UIBehaviour
    {
    }
}

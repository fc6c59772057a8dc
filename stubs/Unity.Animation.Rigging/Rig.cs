// Stand-in for UnityEngine.Animations.Rigging.Rig: a set of constraints with a weight.
namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
    }
}

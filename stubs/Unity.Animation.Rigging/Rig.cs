// Stand-in for UnityEngine.Animations.Rigging.Rig: a set of constraints with a weight; nothing is solved.
namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        public float weight { get; set; } = 1f;
    }
}

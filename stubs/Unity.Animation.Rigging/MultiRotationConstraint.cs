// Stand-in for UnityEngine.Animations.Rigging.MultiRotationConstraint: a rotation constraint; nothing is solved.
namespace UnityEngine.Animations.Rigging
{
    public class MultiRotationConstraint : MonoBehaviour
    {
    }
}

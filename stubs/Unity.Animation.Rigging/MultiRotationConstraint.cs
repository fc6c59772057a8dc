// Stand-in for UnityEngine.Animations.Rigging.MultiRotationConstraint: a rotation constraint with a weight.
namespace UnityEngine.Animations.Rigging
{
    public class MultiRotationConstraint : MonoBehaviour
    {
    }
}

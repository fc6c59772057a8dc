// Stand-in for UnityEngine.AnimatorStateInfo: the state an animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }
}

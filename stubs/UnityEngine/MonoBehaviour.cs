// Stand-in for UnityEngine.MonoBehaviour: a scripted component driven by the player loop.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}

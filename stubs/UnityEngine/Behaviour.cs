// Stand-in for UnityEngine.Behaviour: a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
    }
}

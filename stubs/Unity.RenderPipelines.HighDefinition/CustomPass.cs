// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPass: a user rendering pass; never executed here.
namespace UnityEngine.Rendering.HighDefinition
{
    public abstract class CustomPass
    {
    }
}

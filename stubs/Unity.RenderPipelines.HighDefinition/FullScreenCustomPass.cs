// Stand-in for UnityEngine.Rendering.HighDefinition.FullScreenCustomPass: a full-screen material pass.
namespace UnityEngine.Rendering.HighDefinition
{
    public class FullScreenCustomPass : CustomPass
    {
    }
}

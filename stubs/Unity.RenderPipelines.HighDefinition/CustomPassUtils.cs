// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassUtils: custom pass helpers; nothing is drawn.
namespace UnityEngine.Rendering.HighDefinition
{
    public static class CustomPassUtils
    {
    }
}

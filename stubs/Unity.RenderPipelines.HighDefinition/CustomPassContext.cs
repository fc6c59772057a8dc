// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassContext: what a custom pass gets when it runs.
namespace UnityEngine.Rendering.HighDefinition
{
    public struct CustomPassContext
    {
    }
}

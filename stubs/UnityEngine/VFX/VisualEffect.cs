// Stand-in for UnityEngine.VFX.VisualEffect: a visual effect instance; keeps its properties, nothing is simulated.
namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
    }
}

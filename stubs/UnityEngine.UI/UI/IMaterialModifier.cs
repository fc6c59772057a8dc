// Stand-in for UnityEngine.UI.IMaterialModifier: a component that changes the material a graphic renders with.
namespace UnityEngine.UI
{
    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }
}

using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning;

/// <summary>
/// Rendering assets of the base zone, read through the SingletonScriptableObject instance.
/// </summary>
[CreateAssetMenu(menuName = "Oblelin/BasePlanning/Zone Resources")]
public class ZoneResources : SingletonScriptableObject<ZoneResources>
{
    [SerializeField] private Material m_placementMaskMaterial;

    public Material PlacementMaskMaterial => m_placementMaskMaterial;
}

/*
 * Component pairing an integer tile rectangle with a Deny flag.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

public struct FoundationBuildSoundComponent : IComponentData
{
    public RectInt Rect;
    public bool Deny;
}

/*
 * Component carrying only an Animate flag.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

public struct UpdateFoundationDataComponent : IComponentData
{
    public bool Animate;
}

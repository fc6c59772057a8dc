using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.Harvesting;

/// <summary>
/// Payload of the harvest and cleanup interaction events: the resource nodes acted on and the
/// harvesting character (none for a cleanup).
/// </summary>
public struct HarvestStartData
{
    public List<Entity> ResourceNodes;
    public Entity Character;
}

/*
 * Config component carrying a single integer BasicPrice.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct GymBuildingComponent : IConfigComponentData
{
    public int BasicPrice;
}

/*
 * Component holding a ConfigId and a favourite flag; GeneratePropertyBag has Unity.Properties
 * generate a property bag for it.
 */
using Oblelin.Engine.Database;
using Unity.Entities;
using Unity.Properties;

namespace Oblelin.Game.BaseCamp.Cantina;

[GeneratePropertyBag]
public struct VisitorBuyFoodComponent : IComponentData
{
    public ConfigId Value;
    public bool IsFavourite;
}

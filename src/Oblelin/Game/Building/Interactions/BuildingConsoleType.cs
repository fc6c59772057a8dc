/*
 * Eighteen console kinds, numbered 0 to 17; None is zero, so a default-initialized field reads as
 * no console at all.
 */
using Oblelin.Game.Cinematic;
using Unity.Entities;

namespace Oblelin.Game.Building.Interactions;

public enum BuildingConsoleType
{
    None,
    Crafting,
    EmployeeManagement,
    Cantina,
    Shelter,
    Shop,
    Recycling,
    WorldMap,
    Research,
    Cloning,
    PurchaseOrder,
    LandingPad,
    Farming,
    Dormitory,
    Sell,
    Expedition,
    FarmingPlot,
    Hiring
}

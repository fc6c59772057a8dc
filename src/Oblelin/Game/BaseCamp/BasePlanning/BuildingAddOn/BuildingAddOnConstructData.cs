/*
 * Plain struct, not an ECS component, so it can hold the managed BuildingAddOnConfigs array beside
 * position, rotation, slot config, two indices and building and room entities.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

public struct BuildingAddOnConstructData
{
    public Vector3 Position;
    public Quaternion Rotation;
    public BuildingAddOnSlotConfig AddOnSlot;
    public BuildingAddOnConfig[] BuildingAddOnConfigs;
    public int AddOnIndex;
    public Entity Building;
    public int SlotIndex;
    public Entity Room;
}

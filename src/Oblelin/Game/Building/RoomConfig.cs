using System;
using System.Collections.Generic;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using UnityEngine;

namespace Oblelin.Game.Building;

/// <summary>
/// One room of a building: whether only employees may use it and the add-on slots it holds.
/// </summary>
[Serializable]
public class RoomConfig
{
    [SerializeField] private bool m_isEmployeeOnly;
    [SerializeField] private List<BuildingAddOnSlotConfig> m_addOnSlots = new List<BuildingAddOnSlotConfig>();

    public bool IsEmployeeOnly => m_isEmployeeOnly;
    public List<BuildingAddOnSlotConfig> AddOnSlots => m_addOnSlots;
}

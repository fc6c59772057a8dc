/*
 * Modal window for a building's shop. Setup destroys shelves left by an earlier call, shows the
 * building's description, creates a ShelfUI for each add-on slot whose entity is a shelf, and then
 * shows the building's quality value. m_shelfs holds the created shelves so that the next Setup
 * can remove them.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

using TMPro;

public class ShopUI : UIModalWindow
{
    [SerializeField] private Transform m_shelfContainer = null;
    [SerializeField] private ShelfUI m_shelfUIPrefab = null;
    [SerializeField] private TextMeshProUGUI m_description = null;
    [SerializeField] private TextMeshProUGUI m_buildingQuality = null;

    /// <summary>
    /// Holds each shelf made by Setup; Clear destroys them and empties the list.
    /// </summary>
    private List<ShelfUI> m_shelfs = new List<ShelfUI>();
    public void Setup(Entity building)
    {
        Clear();

        var buildingConfigComponent = building.GetConfig<BuildingConfig>();
        m_description.text = buildingConfigComponent.GeneralInfo.Description;

        var addons = building.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>();
        // The slot index i, not a running shelf count, is used as the shelf index, so non-shelf
        // slots leave gaps: shelves in slots 0 and 2 are labelled "1" and "3".
        for (int i = 0; i < addons.Length; i++)
        {
            var addon = addons[i];
            var entity = addon.AddOnEntity;

            // Add-ons without a ShelfComponent get no UI.
            if (!entity.Has<ShelfComponent>())
            {
                continue;
            }

            var shelfUI = Instantiate(m_shelfUIPrefab, m_shelfContainer);
            shelfUI.Setup(entity, i);
            m_shelfs.Add(shelfUI);
        }
        
        UpdateBuildingQuality(building);
    }

    private void UpdateBuildingQuality(Entity building)
    {
        var buildingQuality = building.Get<QualityComponent>().Value;
        m_buildingQuality.text = buildingQuality.ToString();
    }

    private void Clear()
    {
        foreach (var shelf in m_shelfs)
        {
            Destroy(shelf.gameObject);
        }
        // The list is emptied straight away, so the next Setup starts tracking only its own
        // shelves.
        m_shelfs.Clear();
    }
}

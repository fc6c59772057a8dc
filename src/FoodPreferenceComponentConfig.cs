/*
 * Entity component config that, when applied, adds a dynamic buffer of FoodPreferenceComponent to
 * an entity. The buffer gets one element per configured item, each holding only that item's Id.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

public class FoodPreferenceComponentConfig : IEntityComponentConfig
{
    #region serializeField
    [SerializeField] private List<ItemConfig> m_foodPreferences;
    #endregion
    
    #region IEntityComponent Config interface
    public void AddComponentData(EntityManager entityManager, Entity entity)
    {
        // The elements follow the list's order. A duplicate ItemConfig in the list produces a
        // duplicate buffer entry.
        var foodPreferenceBuffer = entityManager.AddBuffer<FoodPreferenceComponent>(entity);
        foreach (ItemConfig itemConfig in m_foodPreferences)
        {
            foodPreferenceBuffer.Add(new () {ItemId = itemConfig.Id});
        }
    }

    #endregion
}

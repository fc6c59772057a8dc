/*
 * Recomputes every merchant's current sell prices whenever the player's stats change. OnCreate
 * builds a query of merchants that have a SellItemComponent buffer and subscribes to player
 * creation. Each new player entity moves the stats listener from the previous player to the new
 * one. A stats update from the player rebuilds each merchant's buffer, using the research modifier
 * plus the player's merchant price reduction.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Research;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;


#nullable enable
namespace Oblelin.Game.Visitor
{
  public partial class MerchantPriceModifierSystem : MainThreadSystemBase
  {
    private EntityQuery m_merchantEntityQuery;
    private Entity m_player;

    protected override void OnCreate()
    {
      base.OnCreate();
      this.m_merchantEntityQuery = this.GetEntityQuery(ComponentType.ReadOnly<MerchantTagComponent>(), ComponentType.ReadWrite<SellItemComponent>());
      EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, new Action(this.OnPlayerCreated));
    }

    private void OnPlayerCreated()
    {
      // Detaches from the previous player first, so a second player creation leaves no listener on
      // the old entity; on the first call m_player is still the default entity.
      EventBus.WithContext(this.m_player).RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, new Action<BaseCharacterLogic>(this.OnCharacterStatsUpdated));
      this.m_player = Singleton<GameData>.Instance.PlayerEntity;
      EventBus.WithContext(this.m_player).AddListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, new Action<BaseCharacterLogic>(this.OnCharacterStatsUpdated));
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, new Action(this.OnPlayerCreated));
      EventBus.WithContext(this.m_player).RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, new Action<BaseCharacterLogic>(this.OnCharacterStatsUpdated));
    }

    private void OnCharacterStatsUpdated(BaseCharacterLogic characterLogic)
    {
      // Stats updates from other characters are ignored.
      if (!(characterLogic is PlayerCharacterLogic))
        return;
      this.UpdateMerchantPrices();
    }

    private float GetPlayerStatBonus()
    {
      // Without a player singleton the stat bonus is 0, so only the research modifier applies.
      if (!this.HasSingleton<PlayerCharacterComponent>())
        return 0.0f;
      Entity playerEntity = this.GetSingletonEntity<PlayerCharacterComponent>();

      CombatStatsComponent combatStatsComponentValue = base.EntityManager.GetComponentObject<CombatStatsComponent>(playerEntity);
      CombatStatsDataProvider combatStatsDataProvider = new CombatStatsDataProvider(combatStatsComponentValue);
      return combatStatsDataProvider.GetMerchantsPricesReduction();
    }


    private void UpdateMerchantPrices()
    {
      using (NativeArray<Entity> entityArray = this.m_merchantEntityQuery.ToEntityArray(Allocator.TempJob))
      {
        if (entityArray.Length == 0)
          return;
        // The two reductions add together; for example, a 0.1 research modifier plus a 0.05 stat
        // bonus gives a 0.15 reduction.
        float modifier = ResearchEffectGetter<MerchantPriceModifierComponent>.GetModifier();
        float playerStatBonus = this.GetPlayerStatBonus();
        float totalReduction = modifier + playerStatBonus;
        List<ItemQuantityRange> itemQuantityRangeList = new List<ItemQuantityRange>();
        for (int entityIndex = 0; entityIndex < entityArray.Length; ++entityIndex)
        {
          DynamicBuffer<SellItemComponent> buffer = this.EntityManager.GetBuffer<SellItemComponent>(entityArray[entityIndex]);
          for (int itemIndex = 0; itemIndex < buffer.Length; ++itemIndex)
          {
            ItemQuantityRange item = buffer[itemIndex].Item;
            // The price is always derived from OriginalUnitPrice, so repeated updates do not
            // compound: 100 with a 0.15 reduction gives 85 every time.
            int originalUnitPrice = item.OriginalUnitPrice;
            float reduction = (float) originalUnitPrice * totalReduction;
            // Mathf.RoundToInt rounds .5 to the nearest even integer, so 12.5 becomes 12.
            int reducedUnitPrice = Mathf.RoundToInt((float) originalUnitPrice - reduction);
            item.CurrentUnitPrice = reducedUnitPrice;
            itemQuantityRangeList.Add(item);
          }
          // The buffer is cleared and refilled from the copied items in the same order; the list
          // is then emptied so it can be reused for the next merchant.
          buffer.Clear();
          foreach (ItemQuantityRange itemQuantityRange in itemQuantityRangeList)
            buffer.Add(new SellItemComponent() { Item = itemQuantityRange });
          itemQuantityRangeList.Clear();
        }
      }
    }
  }
}

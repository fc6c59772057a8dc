/*
 * Outcome that adds RewardItems to the inventory or removes them, depending on IsAdd, and is
 * always valid. Each item goes to the storage that matches its ItemType.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using UnityEngine;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaItemOutcome : IDilemmaOutcome
    {
        /// <summary>
        /// True adds the items; false removes them.
        /// </summary>
        public bool IsAdd;
        public List<ItemQuantity> RewardItems;

        public void OnOutcomeReached()
        {
            if (IsAdd)
            {
                OnItemsGained(RewardItems);
            }
            else
            {
                OnItemsLost(RewardItems);
            }
        }

        public bool IsOutcomeValid()
        {
            return true;
        }

        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.Items;
            set { }
        }

        private void OnItemsLost(List<ItemQuantity> items)
        {
            foreach (var rewardItem in items)
            {
                ItemType itemType = rewardItem.Config.ItemType;
                IStorage storage = InventorySystem.Instance.GetStorageForItemType(itemType);

                // An item is removed only when Has reports it present; otherwise it is skipped
                // silently and the remaining items are still processed.
                if (storage.Has(rewardItem))
                    storage.Remove(rewardItem);
            }
        }

        private bool OnItemsGained(List<ItemQuantity> items)
        {
            foreach (var rewardItem in items)
            {
                ItemType itemType = rewardItem.Config.ItemType;
                IStorage storage = InventorySystem.Instance.GetStorageForItemType(itemType);

                // A storage that can't take an item logs an error for that item only; later items
                // are still tried, so a reward can be granted in part.
                if (storage.CanAdd(rewardItem))
                {
                    storage.Add(rewardItem);
                }
                else
                {
                    Debug.LogError("Storage is full");
                }
            }

            return false;
        }
    }
}

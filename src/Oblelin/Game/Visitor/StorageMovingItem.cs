/*
 * Tracks one sell-list entry as move packs, each recording a source stack id and how much was
 * taken from it. TakeFromSource, AddFromSource and Return take from or give back to the bound
 * storage and keep the packs sorted largest amount first. Quantity is the sum of the packs, and
 * the inner ItemQuantity's amount is resynced to it after each change.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// Represent an concrete item for item purchase display.
    /// </summary>
    public class StorageMovingItem
    {
        /// <summary>
        /// Shared by all instances; the comparer holds no state.
        /// </summary>
        private static readonly SourceSorter _sorter = new SourceSorter();

        private IStorage m_sourceStorage;
        private List<MovePack> m_inputs;
        private ItemQuantity m_innerItem;

        public int UnitPrice { get; set; }
        public ConfigId ItemConfigId => m_innerItem.ItemID;
        public ItemConfig Config => m_innerItem.Config;
        public int ItemLevel => m_innerItem.Level;
        public ItemRarity Rarity => Config.Rarity;


        /// <summary>
        /// Return the current Quantity that will be moved.
        /// </summary>
        public int Quantity
        {
            get
            {
                int toReturn = 0;
                for (int i = 0; i < m_inputs.Count; i++)
                {
                    toReturn += m_inputs[i].InputAmount;
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Bounds set by the creator; the methods here do not enforce them.
        /// </summary>
        public int MaxQuantity { get; set; }
        public int MinQuantity { get; set; }
        public ItemQuantity ExtractedItemQuantity => m_innerItem;
        public IReadOnlyList<MovePack> AllInputs => m_inputs;

        public StorageMovingItem(ItemConfig itemConfig, int itemLevel, IStorage source, int min, int max)
        {
            m_inputs = new List<MovePack>();
            m_innerItem = new ItemQuantity(itemConfig, 0, itemLevel);
            m_sourceStorage = source;
            MinQuantity = min;
            MaxQuantity = max;
        }

        /// <summary>
        /// Draws quantity first from stacks already recorded in the packs, each up to what it still
        /// holds in storage. Any remainder comes from the stack the lowest-amount search returns
        /// for this config and level, until the need is met or no stack is found. A shortfall is
        /// not reported; the quantity just ends up lower.
        /// </summary>
        public void TakeFromSource(int quantity)
        {
            int inputCount = m_inputs.Count;
            if (inputCount > 0)
            {
                // The stacks already taken from are drawn on first, while quantity is left; the
                // rest comes from the lowest-stack search below.
                for (int i = 0; i < inputCount && quantity > 0; i++)
                {
                    var input = m_inputs[i];
                    if (m_sourceStorage.TryGetInstance(input.SourceStackId, out var sourceInstance))
                    {
                        int toMove = quantity >= sourceInstance.Quantity ? sourceInstance.Quantity : quantity;
                        quantity -= toMove;
                        if (toMove > 0)
                        {
                            AddFromSource(sourceInstance, toMove);
                        }
                    }
                }
            }

            // E.g. needing 7 where the first stack found holds 3: 3 is taken, then 4 from the next
            // stack found.
            var query = new ItemQuantity(Config, quantity, ItemLevel);
            while (quantity > 0)
            {
                if (!m_sourceStorage.TryGetStackWithLowestAmount(query, out var sourceInstance, false))
                {
                    break;
                }

                var toMove = sourceInstance.Quantity >= quantity ? quantity : sourceInstance.Quantity;
                m_sourceStorage.RemoveFrom(sourceInstance.InstanceID, toMove);

                AddOrUpdateMovePack(new MovePack()
                {
                    SourceStackId = sourceInstance.InstanceID,
                    InputAmount = toMove
                });
                quantity -= toMove;
            }

            m_innerItem.Quantity = Quantity;
        }

        /// <summary>
        /// Does nothing if the stack is gone; otherwise removes the quantity from it and adds that
        /// amount to the pack for this stack id.
        /// </summary>
        public void AddFromSource(ItemStackInstance from, int quantity)
        {
            if (!m_sourceStorage.Has(from.InstanceID))
            {
                return;
            }

            m_sourceStorage.RemoveFrom(from.InstanceID, quantity);
            AddOrUpdateMovePack(new MovePack()
            {
                SourceStackId = from.InstanceID,
                InputAmount = quantity
            });
            m_innerItem.Quantity = Quantity;
        }

        /// <summary>
        /// Gives back quantity starting from the last pack, which after sorting has the smallest
        /// amount. With packs of 5 and 2, returning 3 removes the 2 pack whole and takes 1 off the
        /// other, leaving 4. A stack that no longer exists gets a new item of this config and level
        /// instead.
        /// </summary>
        public void Return(int quantity)
        {
            int count = m_inputs.Count - 1;
            while (quantity > 0 && count > -1)
            {
                var input = m_inputs[count];
                var toMove = input.InputAmount > quantity ? quantity : input.InputAmount;
                var moveEvent = input;
                moveEvent.InputAmount = toMove;

                if (m_inputs[count].InputAmount == toMove)
                {
                    m_inputs.RemoveAt(count);
                }
                else
                {
                    input.InputAmount -= toMove;
                    m_inputs[count] = input;
                }

                quantity -= toMove;
                count--;
                if (m_sourceStorage.Has(moveEvent.SourceStackId))
                {
                    m_sourceStorage.AddInto(moveEvent.SourceStackId, toMove);
                }
                else
                {
                    m_sourceStorage.Add(new ItemQuantity(this.ItemConfigId, toMove, this.ItemLevel));
                }
            }

            m_innerItem.Quantity = Quantity;
        }

        /// <summary>
        /// Merges amounts for the same stack id so each stack has at most one pack, then re-sorts.
        /// </summary>
        private void AddOrUpdateMovePack(MovePack pack)
        {
            int index = m_inputs.FindIndex(existPack => existPack.SourceStackId == pack.SourceStackId);
            if (index > -1)
            {
                var existingPack = m_inputs[index];
                existingPack.InputAmount += pack.InputAmount;
                m_inputs[index] = existingPack;
            }
            else
            {
                m_inputs.Add(pack);
            }

            m_inputs.Sort(_sorter);
        }

        private class SourceSorter : IComparer<MovePack>
        {
            /// <summary>
            /// Descending by InputAmount; ties have no guaranteed order because List.Sort is
            /// unstable.
            /// </summary>
            public int Compare(MovePack x, MovePack y)
            {
                if (x.InputAmount > y.InputAmount)
                {
                    return -1;
                }

                if (x.InputAmount < y.InputAmount)
                {
                    return 1;
                }
                return 0;
            }
        }

        public struct MovePack
        {
            public ItemInstanceID SourceStackId;
            public int InputAmount;
        }
    }
}

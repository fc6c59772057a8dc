/*
 * Keeps a list of item stacks with a slot budget. UsedCapacity counts occupied stack slots, and
 * MaxCapacity is base plus extra unless either equals StorageExtension.INFINITE_CAPACITY. CanAdd
 * checks for room without changing anything. Add fills matching non-full stacks before opening new
 * ones, and the Remove, RemoveFrom and RemoveInstance overloads take items away by instance ID, by
 * predicate or by item match. Each add or remove method that changes the list updates m_itemList
 * and UsedCapacity together, then raises OnItemAdded or OnItemRemoved with one
 * StorageItemChangeData holding an entry per affected stack. AllowEmptyStack decides whether an
 * emptied stack stays in the list at quantity 0, except in RemoveAll, which always clears.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Storage
{
    public class StackBasedStorage : IStorage
    {
        #region Inspector Properties

        private int m_baseCapacity = 50;
        /// <summary>
        /// Number of stack slots in use. Each add and remove method keeps it in step, mostly
        /// through StorageExtension.CalculateStackCount, and Clone copies it rather than
        /// recomputing it.
        /// </summary>
        public int UsedCapacity { get; private set; }

        public int BaseCapacity
        {
            get
            { 
                return m_baseCapacity;
            }
        }

        private int m_extraCapacity = 0;
        public int ExtraCapacity
        {
            get { return m_extraCapacity; } 
            // Values below StorageExtension.INFINITE_CAPACITY are stored as 0. OnCapacityChanged
            // fires on every assignment with Prev and Next, even when the value does not change.
            // The constructors write m_extraCapacity directly, so they neither clamp nor raise the
            // event.
            set
            {
                CapacityChangeData changeData = new CapacityChangeData()
                {
                    EventDataType = CapacityChangeData.DataType.ExtraCapacity
                };
                
                changeData.Prev = m_extraCapacity;
                
                if(value < StorageExtension.INFINITE_CAPACITY) 
                {
                    m_extraCapacity = 0;
                }
                else
                {
                    m_extraCapacity = value;
                }
                changeData.Next = m_extraCapacity;
                
                OnCapacityChanged?.Invoke(changeData);
            }
        }

        /// <summary>
        /// Either part set to StorageExtension.INFINITE_CAPACITY makes the whole storage unbounded,
        /// and both CanAdd overloads then return true at once. Otherwise the parts are summed, e.g.
        /// base 50 and extra 10 give 60 slots.
        /// </summary>
        public int MaxCapacity
        {
            get
            {
                if (m_baseCapacity == StorageExtension.INFINITE_CAPACITY ||
                    ExtraCapacity == StorageExtension.INFINITE_CAPACITY)
                {
                    return StorageExtension.INFINITE_CAPACITY;
                }

                return BaseCapacity + ExtraCapacity;
            }
        }

        /// <summary>
        /// When true, every remove path except RemoveAll keeps an emptied stack at its index with
        /// quantity 0 instead of taking it out of the list.
        /// </summary>
        public bool AllowEmptyStack { get; set; }

        /// <summary>
        /// Stacks stay in insertion order; only Sort and Remove (through DoSortIfNeed) reorder
        /// them, and removals just close the gap.
        /// </summary>
        private List<ItemStackInstance> m_itemList = new List<ItemStackInstance>();
        /// <summary>
        /// Comparer used by DoSortIfNeed; Sort(comparer) does not store its argument here.
        /// </summary>
        public IComparer<ItemStackInstance> Sorter { get; set; }

        #endregion // Inspector Properties

        public event Action<StorageItemChangeData> OnItemAdded;
        public event Action<StorageItemChangeData> OnItemRemoved;
        public event Action<CapacityChangeData> OnCapacityChanged;

        /// <summary>
        /// Starts from StorageExtension.DEFAULT_BASE_CAPACITY with no extra slots. The list is
        /// pre-sized only when the base capacity is above StorageExtension.INFINITE_CAPACITY, so
        /// the sentinel itself is never passed as a list size.
        /// </summary>
        public StackBasedStorage(bool allowEmptyStack = false)
        {
            m_baseCapacity = StorageExtension.DEFAULT_BASE_CAPACITY;
            m_extraCapacity = 0;
            
            if (m_baseCapacity > StorageExtension.INFINITE_CAPACITY)
            {
                m_itemList = new List<ItemStackInstance>(m_baseCapacity);
            }

            AllowEmptyStack = allowEmptyStack;
        }
        
        /// <summary>
        /// Takes both capacities as given and bypasses the ExtraCapacity setter, so there is no
        /// clamping and no OnCapacityChanged event. Clone builds its copy through this constructor.
        /// </summary>
        public StackBasedStorage(int baseCapacity, int extraCapacity, bool allowEmptyStack = false)
        {
            m_baseCapacity = baseCapacity;
            m_extraCapacity = extraCapacity;

            if (baseCapacity > StorageExtension.INFINITE_CAPACITY)
            {
                m_itemList = new List<ItemStackInstance>(m_baseCapacity);
            }

            AllowEmptyStack = allowEmptyStack;
        }

        /// <summary>
        /// Reports whether the quantity fits without changing the list. If a non-full stack with
        /// the same ItemID exists, the incoming amount is merged with that one stack and slot
        /// counts are compared. Otherwise it needs CalculateStackCount(itemQuantity) free slots.
        /// </summary>
        public bool CanAdd(ItemQuantity itemQuantity)
        {
            // Infinite capacity case
            if (MaxCapacity == StorageExtension.INFINITE_CAPACITY)
            {
                return true;
            }
            
            // Matches on ItemConfigId alone and uses the first non-full hit, whereas Add picks
            // stacks with StorageExtension.IfMatch.
            var existStackIndex = m_itemList.FindIndex(existStack =>
            {
                return existStack.ItemConfigId == itemQuantity.ItemID &&
                       existStack.IsStackFull == false;
            });

            // If there are any stack with same item that is not full
            if (existStackIndex > -1)
            {
                var mergeFrom = m_itemList[existStackIndex];
                itemQuantity.Quantity += mergeFrom.Quantity; 
                // Projected usage is UsedCapacity minus the matched stack's old slots plus the
                // slots of the merged total, and it must not exceed MaxCapacity.
                return (MaxCapacity - (UsedCapacity - StorageExtension.CalculateStackCount(mergeFrom) + StorageExtension.CalculateStackCount(itemQuantity)) >= 0);
            }

            var requireStack = StorageExtension.CalculateStackCount(itemQuantity);

            return MaxCapacity - UsedCapacity >= requireStack;
        }
        
        /// <summary>
        /// Treats the instance as wholly new stacks with no merging, so it needs as many free slots
        /// as CalculateStackCount reports for its full quantity.
        /// </summary>
        public bool CanAdd(ItemStackInstance itemInstance)
        {
            // Infinite capacity case
            if (MaxCapacity == StorageExtension.INFINITE_CAPACITY)
            {
                return true;
            }
            
            var requireStack = StorageExtension.CalculateStackCount(itemInstance);

            return MaxCapacity - UsedCapacity >= requireStack;
        }
        
        #region IStorage Implementation

        /// <summary>
        /// Places the quantity without consulting MaxCapacity, so UsedCapacity can pass it unless
        /// CanAdd is checked first. Every stack touched is reported in a single OnItemAdded event.
        /// </summary>
        public void Add(ItemQuantity itemQuantity)
        {
            StorageItemChangeData changeData = new StorageItemChangeData()
            {
                EventDataType = StorageItemChangeData.DataType.Add,
                Storage = this
            };
            
            List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();

            // Check if this is unique/single
            if (itemQuantity.Config.DefaultStackSize == 1)
            {
                var savedQuantity = itemQuantity;
                
                // No need to check for stack count. Add directly. 
                for (int i = 0; i < savedQuantity.Quantity; i++)
                {
                    // Each pass restores the item fields from savedQuantity before setting
                    // Quantity to 1; the loop bound reads savedQuantity.Quantity because
                    // itemQuantity.Quantity is overwritten here.
                    itemQuantity = savedQuantity; 
                    itemQuantity.Quantity = 1;
                    var newInstance = new ItemStackInstance(itemQuantity);
                    m_itemList.Add(newInstance);
                    changeList.Add(new ItemStackChangeData()
                    {
                        EventDataType = ItemStackChangeData.DataType.CreateStack, 
                        StackResult = newInstance,
                        ChangedQuantity = itemQuantity
                    });
                }

                UsedCapacity += savedQuantity.Quantity;
            }
            else
            {
                ItemStackInstance existInstance = new ItemStackInstance();
                var defaultStackSize = itemQuantity.Config.DefaultStackSize;

                // Existing matching stacks are filled one at a time until the quantity runs out or
                // no non-full match is left. The search runs again from the start of the list
                // after each fill.
                int existStackIndex = m_itemList.FindIndex(existStack => 
                    StorageExtension.IfMatch(itemQuantity)(existStack) && existStack.IsStackFull == false);
                
                while (existStackIndex > -1)
                {
                    existInstance = m_itemList[existStackIndex];
                    // Room left in this stack, measured against the config's DefaultStackSize; the
                    // fill is the smaller of this room and what is still to add.
                    var remainStack = defaultStackSize - existInstance.Quantity;
                    
                    // How many items to add to stack
                    var fillQuantity = itemQuantity.Quantity < remainStack ? itemQuantity.Quantity : remainStack;

                    itemQuantity.Quantity -= fillQuantity;
                    
                    // Overflow issue should be handled before this.
                    existInstance.Quantity += fillQuantity;
                    // The updated stack is written back at its index so the list holds the new
                    // quantity.
                    m_itemList[existStackIndex] = existInstance;
                        
                    // Track changes
                    ItemQuantity changeQuantity = itemQuantity;
                    // The change entry keeps the item identity of itemQuantity but reports only
                    // the amount put into this stack.
                    changeQuantity.Quantity = fillQuantity;
                    changeList.Add(new ItemStackChangeData()
                    {
                        EventDataType = ItemStackChangeData.DataType.AddItem,
                        StackResult = existInstance,
                        ChangedQuantity = changeQuantity
                    });
                    
                    // Addition done
                    if (itemQuantity.Quantity == 0)
                    {
                        break;
                    };
                    
                    // Find another non-full stack
                    existStackIndex = m_itemList.FindIndex(existStack => 
                        StorageExtension.IfMatch(itemQuantity)(existStack) && existStack.IsStackFull == false);
                }
                
                // Currently there is no existInstance being able take more items
                // add new instance
                ItemQuantity addQuantity = new ItemQuantity();
                var addedStackCount = 0; // Record created stack to track change
                
                // Whatever is left becomes new stacks of at most DefaultStackSize each. With
                // DefaultStackSize 10, adding 15 when the only non-full match holds 7 puts 3 into
                // it, then creates stacks of 10 and 2. That gives three change entries and raises
                // UsedCapacity by 2.
                while (itemQuantity.Quantity > 0)
                {
                    var fillQuantity = itemQuantity.Quantity < defaultStackSize
                        ? itemQuantity.Quantity
                        : defaultStackSize;
                    
                    addQuantity = itemQuantity;
                    addQuantity.Quantity = fillQuantity;
                    // Deduct this batch quantity from the itemQuantity
                    itemQuantity.Quantity -= fillQuantity;

                    ItemStackInstance newInstance = new ItemStackInstance(addQuantity);
                    m_itemList.Add(newInstance);
                    addedStackCount++;

                    // Track change
                    ItemQuantity changeQuantity = itemQuantity;
                    changeQuantity.Quantity = fillQuantity;
                    changeList.Add(new ItemStackChangeData()
                    {
                        EventDataType = ItemStackChangeData.DataType.CreateStack, 
                        StackResult = newInstance,
                        ChangedQuantity = changeQuantity
                    });
                }

                // Filling existing stacks takes no new slots, so only the stacks created in the
                // loop above count toward UsedCapacity.
                UsedCapacity += addedStackCount;
            }

            changeData.ItemList = changeList;
            OnItemAdded?.Invoke(changeData);
        }

        /// <summary>
        /// Add instance directly without stack logric. Used for restoring saved data
        /// </summary>
        /// <param name="addInstance"></param>
        public void AddInstance(ItemStackInstance addInstance)
        {
            // An instance whose InstanceID is already present is ignored without an event, so
            // restoring the same data twice does not duplicate it.
            var isExist = m_itemList.FindIndex(existStack => existStack.InstanceID == addInstance.InstanceID) > -1;

            if (isExist == false)
            {
                m_itemList.Add(addInstance); 
                // Slots come from CalculateStackCount of the whole instance; its quantity is used
                // as given, with no merging into other stacks.
                UsedCapacity += StorageExtension.CalculateStackCount(addInstance);

                StorageItemChangeData changeData = new StorageItemChangeData()
                {
                    EventDataType = StorageItemChangeData.DataType.Add,
                    Storage = this
                };
            
                List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
                
                changeList.Add(new ItemStackChangeData()
                {
                    EventDataType = ItemStackChangeData.DataType.CreateStack, 
                    StackResult = addInstance,
                    ChangedQuantity = addInstance.QuantityData
                });
                
                changeData.ItemList = changeList;
                OnItemAdded?.Invoke(changeData);
            }
        }

        /// <summary>
        /// Adds to the one stack found by instance ID with no stack-size limit. UsedCapacity moves
        /// by the change in that stack's CalculateStackCount, and an unknown ID does nothing and
        /// raises no event.
        /// </summary>
        public void AddInto(ItemInstanceID instanceId, int addQuantity)
        {
            var existStackIndex = m_itemList.FindIndex(existStack => existStack.InstanceID == instanceId);

            if (existStackIndex > -1)
            {
                var existInstance = m_itemList[existStackIndex];
                var itemOldStack = StorageExtension.CalculateStackCount(existInstance);

                existInstance.Quantity += addQuantity;
                UsedCapacity += StorageExtension.CalculateStackCount(existInstance) - itemOldStack;

                // Update
                m_itemList[existStackIndex] = existInstance;

                StorageItemChangeData changeData = new StorageItemChangeData()
                {
                    EventDataType = StorageItemChangeData.DataType.Add,
                    Storage = this
                };
                
                List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
                
                changeList.Add(new ItemStackChangeData()
                {
                    EventDataType = ItemStackChangeData.DataType.AddItem, 
                    StackResult = existInstance,
                    ChangedQuantity = new ItemQuantity(existInstance.Config, addQuantity, existInstance.CurrentLevel)
                });
                
                changeData.ItemList = changeList;
                OnItemAdded?.Invoke(changeData);
            }
        }
        
        /// <summary>
        /// Takes quantity from one stack found by instance ID, clamping at 0, so asking for 5 from
        /// a stack of 3 leaves it at 0. UsedCapacity moves by the change in that stack's slot
        /// count, and an unknown ID does nothing.
        /// </summary>
        public void RemoveFrom(ItemInstanceID instanceId, int quantity)
        {
            var existItemIndex = m_itemList.FindIndex(existStack => existStack.InstanceID == instanceId);

            if (existItemIndex > -1)
            {
                var itemStack = m_itemList[existItemIndex];
                
                var itemOldStack = StorageExtension.CalculateStackCount(itemStack);
                
                itemStack.Quantity = itemStack.Quantity <= quantity ? 0 : itemStack.Quantity - quantity;
                
                // Live update new UsedCapacity
                UsedCapacity += StorageExtension.CalculateStackCount(itemStack) - itemOldStack;

                ItemStackChangeData changeData = new ItemStackChangeData();

                // An emptied stack stays at its index when AllowEmptyStack is set; otherwise it is
                // taken out of the list and reported as DeleteStack.
                if (itemStack.Quantity == 0)
                {
                    if (AllowEmptyStack)
                    {
                        m_itemList[existItemIndex] = itemStack;
                        changeData.EventDataType = ItemStackChangeData.DataType.RemoveItem;
                    }
                    else
                    {
                        m_itemList.RemoveAt(existItemIndex);
                        changeData.EventDataType = ItemStackChangeData.DataType.DeleteStack;
                    }
                }
                else
                {
                    m_itemList[existItemIndex] = itemStack;
                }

                changeData.StackResult = itemStack;
                changeData.ChangedQuantity = new ItemQuantity(itemStack.Config, quantity, itemStack.CurrentLevel);
                // Create storage event
                StorageItemChangeData storageChangeData = new StorageItemChangeData()
                {
                    EventDataType = StorageItemChangeData.DataType.Remove,
                    Storage = this
                };
            
                List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
                
                changeList.Add(changeData);
                
                storageChangeData.ItemList = changeList;
                OnItemRemoved?.Invoke(storageChangeData);
            }
        }
        
        /// <summary>
        /// Drops the whole stack whatever its quantity and frees one slot. With AllowEmptyStack the
        /// entry becomes a new zero-quantity stack of the same ItemConfigId. The event reports the
        /// stack as it was before removal.
        /// </summary>
        public void RemoveInstance(ItemInstanceID instanceId)
        {
            var existItemIndex = m_itemList.FindIndex(existItem => existItem.InstanceID == instanceId);
            
            if (existItemIndex > -1)
            {
                var itemRemove = m_itemList[existItemIndex];
                
                if (AllowEmptyStack)
                {
                    m_itemList[existItemIndex] = new ItemStackInstance(itemRemove.ItemConfigId, 0);
                }
                else
                {
                    m_itemList.RemoveAt(existItemIndex);
                }

                UsedCapacity -= 1;
                
                StorageItemChangeData changeData = new StorageItemChangeData()
                {
                    EventDataType = StorageItemChangeData.DataType.Remove,
                    Storage = this
                };
            
                List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
                
                changeList.Add(new ItemStackChangeData()
                {
                    EventDataType = ItemStackChangeData.DataType.DeleteStack, 
                    StackResult = itemRemove,
                    ChangedQuantity = itemRemove.QuantityData
                });
                
                changeData.ItemList = changeList;
                OnItemRemoved?.Invoke(changeData);
            }
            
        }

        public void RemoveInstance(Predicate<ItemStackInstance> predicate)
        {
            StorageItemChangeData changeData = new StorageItemChangeData()
            {
                EventDataType = StorageItemChangeData.DataType.Remove,
                Storage = this
            };
            
            List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
            // Matches are collected before any change, so removing from m_itemList does not
            // disturb the loop. Each match frees one slot and gets a DeleteStack entry, and the
            // event fires even when nothing matched, with an empty list.
            var removeItems = m_itemList.FindAll(predicate);
            
            for (int i = 0; i < removeItems.Count; i++)
            {
                var removeItem = removeItems[i];
                
                if (AllowEmptyStack)
                {
                    // The snapshot carries no positions, so the stack's index in m_itemList is
                    // found again by InstanceID.
                    var removeIndex = m_itemList.FindIndex(existStack => existStack.InstanceID == removeItem.InstanceID);
                    m_itemList[removeIndex] = new ItemStackInstance(removeItem.Config, 0);
                }
                else
                {
                    m_itemList.Remove(removeItems[i]);
                }

                changeList.Add(new ItemStackChangeData()
                {
                    EventDataType = ItemStackChangeData.DataType.DeleteStack, 
                    StackResult = removeItem,
                    ChangedQuantity = removeItem.QuantityData
                });
                
                UsedCapacity -= 1; 
            }
            
            changeData.ItemList = changeList;
            OnItemRemoved?.Invoke(changeData);
        }
        
        /// <summary>
        /// The quantity is taken across the matching stacks in order. With a quantity of 5 and
        /// matching stacks of 3 and 8, the first is emptied and the second drops to 6.
        /// </summary>
        public void RemoveFrom(Predicate<ItemStackInstance> predicate, int quantity)
        {
            StorageItemChangeData changeData = new StorageItemChangeData()
            {
                EventDataType = StorageItemChangeData.DataType.Remove,
                Storage = this
            };
            
            List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();
            var removeItems = m_itemList.FindAll(predicate);

            // The loop stops once the requested quantity is used up, so later matches are left as
            // they are.
            for (int i = 0; i < removeItems.Count && quantity > 0; i++)
            {
                var currentStack = removeItems[i];
                // The position is looked up by InstanceID on each pass because stacks removed
                // earlier shift the indices of later ones.
                var itemRemoveIndex = m_itemList.FindIndex(existStack =>
                    currentStack.InstanceID == existStack.InstanceID);

                ItemStackChangeData removeChangeData = new ItemStackChangeData();

                removeChangeData.StackResult = currentStack;
                // taken is what this stack actually gives up; both the change entry and the
                // remaining request use it.
                int taken = Math.Min(currentStack.Quantity, quantity);
                
                if (currentStack.Quantity <= quantity)
                {
                    if (AllowEmptyStack)
                    {
                        m_itemList[itemRemoveIndex] = new ItemStackInstance(currentStack.Config, 0);
                    }
                    else
                    {
                        m_itemList.Remove(currentStack);
                    }
                    
                    removeChangeData.EventDataType = ItemStackChangeData.DataType.DeleteStack;
                    UsedCapacity -= 1;
                }
                else
                {
                    currentStack.Quantity -= quantity;
                    m_itemList[itemRemoveIndex] = currentStack;
                    removeChangeData.EventDataType = ItemStackChangeData.DataType.RemoveItem;
                }

                removeChangeData.ChangedQuantity = new ItemQuantity(currentStack.Config, taken, currentStack.CurrentLevel);
                quantity -= taken;
                
                changeList.Add(removeChangeData);
            }
            
            changeData.ItemList = changeList;
            OnItemRemoved?.Invoke(changeData);
        }

        /// <summary>
        /// Drains matching non-empty stacks from the end of the list backwards. Removing 12 from
        /// stacks of 10 then 5 deletes the 5-stack, leaving 7 to take, and cuts the 10-stack to 3
        /// as a RemoveItem entry. The other stack is deleted and frees one slot.
        /// </summary>
        public void Remove(ItemQuantity itemQuantity)
        {
            StorageItemChangeData changeData = new StorageItemChangeData()
            {
                EventDataType = StorageItemChangeData.DataType.Remove,
                Storage = this
            };
            
            List<ItemStackChangeData> changeList = new List<ItemStackChangeData>();

            // Find stack that matches the item config & level
            int existStackIndex = m_itemList.FindLastIndex(existItem =>
                    StorageExtension.IfMatch(itemQuantity)(existItem)
                    && existItem.Quantity > 0);
            
            while (existStackIndex != -1)
            {
                ItemStackInstance existStack = m_itemList[existStackIndex];
                var stackOldSize = StorageExtension.CalculateStackCount(existStack);
                    
                var actualQuantity = existStack.Quantity < itemQuantity.Quantity ?
                    existStack.Quantity : itemQuantity.Quantity;
                
                // Deduct quantity from exist stack
                existStack.Quantity -= actualQuantity;
                // Deduct quantity from requestedQuantity
                itemQuantity.Quantity -= actualQuantity;

                ItemStackChangeData itemChangeData = new ItemStackChangeData()
                {
                    StackResult = existStack
                };

                // Found exist stack having quantity after deduction
                // This mean requested quantity has been properly deducted
                // There is no need to get next stack from list
                if (existStack.Quantity > 0)
                {
                    m_itemList[existStackIndex] = existStack;
                    UsedCapacity += StorageExtension.CalculateStackCount(existStack) - stackOldSize;
                    itemChangeData.EventDataType = ItemStackChangeData.DataType.RemoveItem;
                    itemChangeData.ChangedQuantity = new ItemQuantity(existStack.Config, actualQuantity, existStack.CurrentLevel);
                    changeList.Add(itemChangeData);
                    break;
                }

                // Current stack is not enough to deduct requested quantity
                // Remove it from storage (or not ?)
                if (AllowEmptyStack)
                {
                    // The zero-quantity entry keeps the stack's index and uses the request's
                    // Config.
                    m_itemList[existStackIndex] = new ItemStackInstance(itemQuantity.Config, 0);
                }
                else
                {
                    m_itemList.RemoveAt(existStackIndex);
                }
                
                itemChangeData.ChangedQuantity = new ItemQuantity(existStack.Config, actualQuantity, existStack.CurrentLevel);
                itemChangeData.EventDataType = ItemStackChangeData.DataType.DeleteStack;
                changeList.Add(itemChangeData);
                UsedCapacity -= 1;

                existStackIndex = m_itemList.FindLastIndex(existItem =>
                    StorageExtension.IfMatch(itemQuantity)(existItem)
                    && existItem.Quantity > 0);
            }

            // Re-sorting runs after all removals and before the event, so listeners see the list
            // in Sorter order when a Sorter is set.
            DoSortIfNeed();

            changeData.ItemList = changeList;
            OnItemRemoved?.Invoke(changeData);
        }

        /// <summary>
        /// Reports every stack as DeleteStack with the quantity it held, then empties the list and
        /// sets UsedCapacity to 0. AllowEmptyStack is not consulted, so no zero-quantity entries
        /// remain.
        /// </summary>
        public void RemoveAll()
        {
            StorageItemChangeData changeData = new StorageItemChangeData()
            {
                EventDataType = StorageItemChangeData.DataType.Remove,
                Storage = this
            };

            var listLength = m_itemList.Count;
            List<ItemStackChangeData> changeList = new List<ItemStackChangeData>(listLength);
            
            // Calculate total Quantity and reset the list
            for (int i=0; i < listLength; i++)
            {
                ItemStackInstance itemStack = m_itemList[i];
                ItemStackChangeData itemChange = new ItemStackChangeData()
                {
                    EventDataType = ItemStackChangeData.DataType.DeleteStack,
                    StackResult = itemStack,
                    ChangedQuantity = itemStack.QuantityData
                };
                
                // StackResult is assigned again after zeroing, so the entry shows the stack at
                // quantity 0 while ChangedQuantity keeps the amount it held.
                itemStack.Quantity = 0;
                itemChange.StackResult = itemStack;
                
                changeList.Add(itemChange);
            }
            
            m_itemList.Clear();
            UsedCapacity = 0;

            changeData.ItemList = changeList;
            OnItemRemoved?.Invoke(changeData);
        }

        public bool Has(ItemInstanceID instanceId)
        {
            return m_itemList.FindIndex(existItem => existItem.InstanceID == instanceId) > -1;
        }
        
        public bool Has(Predicate<ItemStackInstance> predicate)
        {
            return m_itemList.FindIndex(predicate) > -1;
        }

        public int GetQuantity(Predicate<ItemStackInstance> predicate)
        {
            List<ItemStackInstance> result = m_itemList.FindAll(predicate);
            
            int totalQuantity = 0;
            for (int i = 0; i < result.Count; i++)
            {
                // The sum saturates instead of overflowing. With a running total of int.MaxValue -
                // 5 and a next stack of 10, the method returns int.MaxValue.
                if (int.MaxValue - totalQuantity > result[i].Quantity)
                {
                    totalQuantity += result[i].Quantity;
                }
                else
                {
                    totalQuantity = int.MaxValue;
                    break;
                }
            }

            return totalQuantity;
        }

        public bool TryGetInstance(ItemInstanceID instanceID, out ItemStackInstance outItem)
        {
            var index = m_itemList.FindIndex(existInstance => existInstance.InstanceID == instanceID);
            var isExist = index > -1;
            
            // A missing ID yields ItemStackInstance.Empty in outItem along with false.
            outItem = isExist ? m_itemList[index] : ItemStackInstance.Empty;

            return isExist;
        }

        /// <summary>
        /// Get the stack that has the lowest amount within the storage
        /// Return it to outItem and return true if found valid item.
        /// Otherwise return outItem as Empty and return false.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="outItem"></param>
        /// <param name="allowEmptyStack"></param>
        /// <returns></returns>
        public bool TryGetStackWithLowestAmount(ItemQuantity item, out ItemStackInstance outItem, bool allowEmptyStack = false)
        {
            // Candidates must match both ItemID and Level.
            var stacksToCheck = m_itemList.FindAll(existStack => 
                existStack.ItemConfigId == item.ItemID 
                & existStack.CurrentLevel == item.Level);

            int currentStackIndex = -1;
            int minStackQuantity = int.MaxValue;
            
            for (int i = 0; i < stacksToCheck.Count; i++)
            {
                if (allowEmptyStack == false)
                {
                    if (stacksToCheck[i].Quantity == 0)
                        continue;
                }
                
                // Using <= gives ties to the later stack, so quantities 4, 2, 2 select the third.
                // Starting from int.MaxValue lets a stack holding int.MaxValue still be chosen.
                if (stacksToCheck[i].Quantity <= minStackQuantity)
                {
                    currentStackIndex = i;
                    minStackQuantity = stacksToCheck[i].Quantity;
                }
            }

            if (currentStackIndex == -1)
            {
                outItem = ItemStackInstance.Empty;
                return false;
            }

            outItem = stacksToCheck[currentStackIndex];
            return true;
        }

        /// <summary>
        /// Appends matches to result without clearing it first; in only stops the method from
        /// reassigning the caller's list, not from adding to it.
        /// </summary>
        public void GetItemInstances(Predicate<ItemStackInstance> predicate, in List<ItemStackInstance> result)
        {
            result.AddRange(m_itemList.FindAll(predicate));
        }

        /// <summary>
        /// Returns m_itemList itself behind a read-only interface, so the caller sees every later
        /// change rather than a snapshot.
        /// </summary>
        public IReadOnlyList<ItemStackInstance> GetAllItems()
        {
            return m_itemList;
        }
        
        /// <summary>
        /// Drops every subscriber of all three events in one call.
        /// </summary>
        public void RemoveAllListener()
        {
            OnItemAdded = null;
            OnItemRemoved = null;
            OnCapacityChanged = null;
        }

        /// <summary>
        /// The clone gets a new list holding the same elements and the same UsedCapacity, but no
        /// event subscribers and no Sorter. Capacities go through the constructor, so
        /// OnCapacityChanged is not raised.
        /// </summary>
        public IStorage Clone(bool allowEmptyStack)
        {
            var clone = new StackBasedStorage(BaseCapacity, ExtraCapacity, allowEmptyStack);
            clone.m_itemList = new List<ItemStackInstance>(this.m_itemList);
            clone.UsedCapacity = this.UsedCapacity;

            return clone;
        }

        

        #endregion // IStorage Implementation

        private void DoSortIfNeed()
        {
            if (Sorter != null)
            {
                m_itemList.Sort(Sorter);
            }
        }

        /// <summary>
        /// Applies the comparer once without storing it in Sorter, and raises no event.
        /// </summary>
        public void Sort(IComparer<ItemStackInstance> comparer)
        {
            m_itemList.Sort(comparer);
        }

        /// <summary>
        /// Explicit interface member that forwards to the public GetItemInstances, so both paths
        /// behave the same.
        /// </summary>
        void IStorage.GetItemInstances(Predicate<ItemStackInstance> predicate, in List<ItemStackInstance> result)
        {
            GetItemInstances(predicate, in result);
        }
    }
}

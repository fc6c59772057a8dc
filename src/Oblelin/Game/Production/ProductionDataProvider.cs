/*
 * Wraps one production module of a building as a queue model for the game interface: it mirrors
 * the module's ECS production queue into a list of ProductionDataPack entries, offers the module's
 * production configs with unlocked ones first, and forwards add, count, boost and cancel requests
 * to the ECS helpers. Requests change ECS state only; the local list is rebuilt by
 * RefreshProductionData, which the module-scoped EventBus handlers call before raising the C#
 * events that registered IProductionQueueListener objects receive. Most of those handlers wait a
 * few scheduler yields before refreshing, so queue indexes passed to listeners are captured before
 * the wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    /// <summary>
    /// Created per building and module pair; the EventBus listeners added in the constructor stay
    /// registered until Destroy is called.
    /// </summary>
    public class ProductionDataProvider : IProductionProductsProvider, IProductionQueueController, ITempProductionEventProvider<IProductionQueueListener>
    {
        /// <summary>
        /// Limits the number of queue entries, not produced items: adding to a matching last entry
        /// raises its count without using a slot.
        /// </summary>
        public static readonly int TEMP_CRAFT_QUEUE_LENGTH = 8;
        /// <summary>
        /// Entry limit checked by AddRecycle in place of the crafting limit.
        /// </summary>
        public static readonly int TEMP_RECYCLE_QUEUE_LENGTH = 8;
        public event Action OnProductionQueueUpdate;
        public event Action<ProductionDataPack> OnProductionAdded;
        public event Action<int> OnProductionCanceled;
        public event Action<int> OnProductionCompleted;
        public event Action<int> OnProductionCountChanged;
        public event Action<int> OnProductionProgressChanged;
        /// <summary>
        /// Taken from the building's ProductionBuildingComponent; here it only sizes the initial
        /// list capacity and does not bound additions.
        /// </summary>
        public int QueueSize { get; private set; }
        /// <summary>
        /// Snapshot in ECS queue order; the indexes that events and index-based methods use refer
        /// to this list as of the last refresh.
        /// </summary>
        public IReadOnlyList<ProductionDataPack> QueuedProduction => m_queuedProduction;

        public int QueuedProductionCount => m_queuedProduction.Count;
        /// <summary>
        /// Production configs from the module's ProductionListComponent, ordered by
        /// TempSortProductionConfig with unlocked configs before locked ones.
        /// </summary>
        public IReadOnlyList<ProductionConfig> AllProducts => m_sortedProductionConfigArray;
        
        public int ProductCount => m_sortedProductionConfigArray.Length;

        /// <summary>
        /// Entity held in the module's ActiveProductionComponent at the last refresh, or
        /// Entity.Null when the module has none.
        /// </summary>
        public Entity ActivateProductionEntity { get; private set; }

        public Entity ProductionModuleEntity => m_moduleEntity;
        public Entity ParentBuildingEntity => m_buildingEntity;

        public IProductionPointDataProvider PointDataProvider => m_productionPointDataProvider;
        
        private Entity m_buildingEntity;
        private Entity m_moduleEntity;
        
        private List<ProductionDataPack> m_queuedProduction;

        private ProductionConfig[] m_sortedProductionConfigArray;
        
        private ProductionPointDataProvider m_productionPointDataProvider;

        /// <summary>
        /// Handlers are registered first; the point provider must exist before
        /// RefreshProductionData, because that method ends by calling its RefreshData.
        /// </summary>
        public ProductionDataProvider(Entity building, Entity module)
        {
            m_buildingEntity = building;
            m_moduleEntity = module;

            EventBus.WithContext(module).AddListener(ProductionEvents.ON_ADDED, NotifyModuleProductionStarted);
            EventBus.WithContext(module).AddListener(ProductionEvents.ON_COUNT_CHANGED, NotifyProductionCountChanged);
            EventBus.WithContext(module).AddListener(ProductionEvents.ON_CANCELED, NotifyModuleProductionCanceled);
            EventBus.WithContext(module).AddListener(ProductionEvents.ON_PROGRESS_CHANGED, NotifyModuleProductionProgressChange);
            EventBus.WithContext(module).AddListener(ProductionEvents.ON_COMPLETE, NotifyModuleProductionComplete);
            
            ProductionBuildingComponent buildingConfig = ECS.Get<ProductionBuildingComponent>(building);
            QueueSize = buildingConfig.DefaultQueueSize;

            m_queuedProduction = new List<ProductionDataPack>(QueueSize);
            m_productionPointDataProvider = new ProductionPointDataProvider(m_buildingEntity, m_moduleEntity);
            
            RefreshProductionData();
        }

        private List<IProductionQueueListener> m_productionQueueListeners = new List<IProductionQueueListener>();
        /// <summary>
        /// A listener registered twice is rejected with an error, so each of its handlers is
        /// subscribed once; OnProductionQueueUpdate is not wired to listeners.
        /// </summary>
        public void AddProductionEventListener(IProductionQueueListener listener)
        {
            if (m_productionQueueListeners.Contains(listener))
            {
                Debug.LogError("listener already register");
                return;
            }
            
            m_productionQueueListeners.Add(listener);
            OnProductionAdded += listener.OnProductionAdded;
            OnProductionCanceled += listener.OnProductionCanceled;
            OnProductionCompleted += listener.OnProductionCompleted;
            OnProductionCountChanged += listener.OnProductionCountChanged;
            OnProductionProgressChanged += listener.OnProductionProgressChanged;
        }

        /// <summary>
        /// Unsubscribes the same five handlers that AddProductionEventListener attached; an unknown
        /// listener only logs an error.
        /// </summary>
        public void RemoveProductionEventListener(IProductionQueueListener listener)
        {
            if (m_productionQueueListeners.Contains(listener))
            {
                OnProductionAdded -= listener.OnProductionAdded;
                OnProductionCanceled -= listener.OnProductionCanceled;
                OnProductionCompleted -= listener.OnProductionCompleted;
                OnProductionCountChanged -= listener.OnProductionCountChanged;
                OnProductionProgressChanged -= listener.OnProductionProgressChanged;
                m_productionQueueListeners.Remove(listener);
                return;
            }
            
            Debug.LogError("listener doesnt not register yet");
        }
        
        /// <summary>
        /// True only while the job entity still exists and the global smart-boost check passes.
        /// </summary>
        public static bool CanBoost(ProductionDataPack dataPack)
        {
            return ECS.Exists(dataPack.ProductionEntity) && ProductionHelper.CanSmartBoostProduction();
        }
        
        /// <summary>
        /// Returns 0 for a job whose entity no longer exists, for example after it completed or was
        /// cancelled.
        /// </summary>
        public static uint GetSmartBoostStaminaCost(ProductionDataPack dataPack)
        {
            if (!ECS.Exists(dataPack.ProductionEntity))
                return 0;
            return ProductionHelper.GetBoostAP(dataPack.ProductionEntity);
        }

        /// <summary>
        /// Only the amount output of GetBoostProduction is returned; the uint output is discarded.
        /// A missing entity gives 0.
        /// </summary>
        public static int GetSmartBoostPoint(ProductionDataPack dataPack)
        {
            if (!ECS.Exists(dataPack.ProductionEntity))
                return 0;
            
            ProductionHelper.GetBoostProduction(dataPack.ProductionEntity, out uint _, out int amount);
            return amount;
        }
        
        /// <summary>
        /// Energy per unit times the job's count, e.g. an EnergyOutputComponent value of 5 with
        /// ProduceAmount 3 gives 15; jobs without the component give 0.
        /// </summary>
        internal static int GetProducedEnergy(ProductionDataPack recycleData)
        {
            return ECS.Has<EnergyOutputComponent>(recycleData.ProductionEntity) ? ECS.Get<EnergyOutputComponent>(recycleData.ProductionEntity).Value * (int)recycleData.ProduceAmount : 0;
        }

        /// <summary>
        /// Rebuilds every cached view of the module from ECS: the active job, the queued data packs
        /// with their daily point share, the sorted config list, and the point provider.
        /// </summary>
        public void RefreshProductionData()
        {
            var queue = ProductionHelper.GetQueue(m_moduleEntity);
            // Production points the building generates, handed out across the queue in order
            // below.
            int generateProduction = ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(m_buildingEntity);
            
            if (ECS.Has<ActiveProductionComponent>(m_moduleEntity))
                ActivateProductionEntity =  ECS.Get<ActiveProductionComponent>(m_moduleEntity).Value;
            else
                ActivateProductionEntity = Entity.Null;
            
            // The list is cleared and refilled rather than patched, so any index held from before
            // this call may now point to a different job.
            m_queuedProduction.Clear();

            // Daily points go to jobs in queue order until used up. Example: 50 points, first job
            // 2 units of 20 with 15 done needs 25 and takes 25, leaving 25; a second job needing
            // 40 takes the remaining 25; later jobs get none.
            uint daily = (uint)generateProduction;
            for (int i = 0; i < queue.Count; i++)
            {
                Entity queueEntity = queue[i];
                ProductionDataPack dataPack = CreateDataPack(m_moduleEntity, queueEntity);
                // When no points remain, DailyAddPoint keeps whatever CreateDataPack left, which
                // does not assign it.
                if (daily > 0)
                {
                    var requiredToFill = dataPack.ProduceAmount * dataPack.UnitPointRequired - dataPack.CurrentProductionPoint;
                    dataPack.DailyAddPoint = requiredToFill > daily ? daily : requiredToFill;
                    daily -= dataPack.DailyAddPoint;
                }
                m_queuedProduction.Add(dataPack);
            }
            
            //Cache
            if (ECS.HasObject<ProductionListComponent>(m_moduleEntity))
            {
                ProductionListComponent productionListComponent = World.DefaultGameObjectInjectionWorld.EntityManager.GetComponentData<ProductionListComponent>(m_moduleEntity);
                // Copied into a fresh array each refresh so the sort below reorders this copy and
                // not the component's list.
                m_sortedProductionConfigArray = productionListComponent.Configs.ToArray();
                //テンポラリなソートを行う
                TempSortProductionConfig();
            }
            else
            {
                // Array.Resize creates an empty array even when the field is still null, so
                // AllProducts and ProductCount keep working for modules with no production list.
                Array.Resize(ref m_sortedProductionConfigArray, 0);
            }
            
            m_productionPointDataProvider.RefreshData();
        }

        /// <summary>
        /// Each required quantity is scaled by amount before the storage check, e.g. 3 wood per
        /// unit with amount 4 checks for 12 wood. A config with no required items returns true.
        /// </summary>
        public bool HasRequiredItems(ProductionConfig productionConfig, int amount, StorageType inputStorage = StorageType.Warehouse)
        {
            IStorage storage = InventorySystem.Instance.GetStorage(inputStorage);

            var requiredItems = productionConfig.RequiredItems;
            for (int i = 0; i < requiredItems.Count; i++)
            {
                ItemQuantity recipe = requiredItems[i];
                recipe.Quantity *= amount;
                if (!storage.Has(recipe))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Equipment returns early: it is never merged with the last entry, and the Cantina
        /// capacity check is skipped for it.
        /// </summary>
        public bool CanAddProduction(ProductionConfig productionConfig, int amount, StorageType inputStorage = StorageType.Warehouse, StorageType outStorage = StorageType.Warehouse)
        {
            // For equipment the amount counts as new entries, e.g. 6 queued plus amount 2 is
            // allowed, plus amount 3 is not.
            if (productionConfig.FirstResultItem.Config.ItemType == ItemType.Equipment)
                return m_queuedProduction.Count + amount <= TEMP_CRAFT_QUEUE_LENGTH;

            if (outStorage == StorageType.Cantina)
            {
                IStorage cantinaStorage = InventorySystem.Instance.GetStorage(StorageType.Cantina);
                // Checks room for the full output, amount times the first result's quantity per
                // unit.
                ItemQuantity resultItem = new ItemQuantity(productionConfig.FirstResultItem.Config, amount * productionConfig.FirstResultItem.Quantity);
                if (!cantinaStorage.CanAdd(resultItem))
                    return false;
            }
            
            // A matching last entry below ITEM_CRAFT_LIMIT can take one more unit, so this returns
            // true even when all entries are in use.
            if (m_queuedProduction.Count > 0)
            {
                ProductionDataPack latestProduction = m_queuedProduction[m_queuedProduction.Count - 1];
                if (latestProduction.QueuedProductionConfig == productionConfig && latestProduction.ProduceAmount + 1U <= ProductionHelper.ITEM_CRAFT_LIMIT)
                {
                    return true;
                }
            }

            return m_queuedProduction.Count < TEMP_CRAFT_QUEUE_LENGTH;
        }

        /// <summary>
        /// Mirrors CanAddProduction: it first tries to raise the last entry's count, otherwise
        /// starts a new one-unit job, and does nothing when the queue is full. The local list is
        /// not touched here; it is rebuilt when the module's ON_ADDED or ON_COUNT_CHANGED handler
        /// runs.
        /// </summary>
        public void AddProduction(ProductionConfig productionConfig, StorageType inputStorage = StorageType.Warehouse, StorageType outStorage = StorageType.Warehouse)
        {
            if (productionConfig.FirstResultItem.Config.ItemType != ItemType.Equipment && m_queuedProduction.Count > 0)
            {
                ProductionDataPack latestProduction = m_queuedProduction[m_queuedProduction.Count - 1];
                if (latestProduction.QueuedProductionConfig == productionConfig && latestProduction.ProduceAmount + 1U <= ProductionHelper.ITEM_CRAFT_LIMIT)
                {
                    UpdateProductionCount(m_queuedProduction.Count - 1, latestProduction.ProduceAmount + 1);
                    return;
                }
            }
            
            if (m_queuedProduction.Count < TEMP_CRAFT_QUEUE_LENGTH)
            {
                // The player's production mastery for this building is read when the job is
                // created and passed into it.
                var masteryModifier = NonCombatMasteryHelper.GetMasteryModifier(GameData.Instance.PlayerEntity, m_buildingEntity, NonCombatMasteryType.Production);
                
                CreateProductionData data = new CreateProductionData
                {
                    Config = productionConfig,
                    Owner = m_moduleEntity,
                    Amount = 1,
                    InputStorage = inputStorage,
                    OutputStorage = outStorage,
                    MasteryModifier = masteryModifier
                };
                CreateProductionHelper.CreateProduction(data);
            }
        }

        /// <summary>
        /// Returns false only when a new entry is needed and the queue already holds
        /// TEMP_RECYCLE_QUEUE_LENGTH entries; success means a count change or creation was
        /// requested.
        /// </summary>
        public bool AddRecycle(ItemQuantity inputItem, StorageType inputStorage = StorageType.Warehouse, StorageType outStorage = StorageType.Warehouse)
        {
            if (inputItem.Config.ItemType != ItemType.Equipment && m_queuedProduction.Count > 0)
            {
                var latestProduction = m_queuedProduction[m_queuedProduction.Count - 1];
                bool isProductionRecipeMatch = false;
                // Items that can be disassembled match when they are the first result of the last
                // entry's config; other items match when they are its first required item.
                if (RecyclerHelper.CanItemBeDisassembled(inputItem.ItemID))
                {
                    isProductionRecipeMatch = latestProduction.QueuedProductionConfig.HasResultItems && inputItem.ItemID == latestProduction.QueuedProductionConfig.FirstResultItem.ItemID;
                }
                else
                {
                    isProductionRecipeMatch = latestProduction.QueuedProductionConfig.RequiredItems.Count > 0 && latestProduction.QueuedProductionConfig.RequiredItems[0].ItemID == inputItem.ItemID;
                }
                
                // Merging only ever adds one unit, up to ITEM_CRAFT_LIMIT, the same rule
                // AddProduction uses.
                if (isProductionRecipeMatch && latestProduction.ProduceAmount + 1U <= ProductionHelper.ITEM_CRAFT_LIMIT)
                {
                    UpdateProductionCount(m_queuedProduction.Count - 1, latestProduction.ProduceAmount + 1);
                    return true;
                }
            }
            
            if (m_queuedProduction.Count >= TEMP_RECYCLE_QUEUE_LENGTH)
            {
                return false;
            }

            // Unlike AddProduction, no mastery modifier is passed for recycling jobs.
            CreateRecycleProductionData data = new CreateRecycleProductionData
            {
                Item = inputItem.Config,
                Owner = m_moduleEntity,
                Amount = 1,
                InputStorage = inputStorage,
                OutputStorage = outStorage
            };
            CreateProductionHelper.CreateRecycleProduction(data);
            return true;
        }

        /// <summary>
        /// An index outside the current list returns false rather than logging.
        /// </summary>
        public bool CanBoostProduction(int index)
        {
            if (index < 0 || index >= m_queuedProduction.Count)
                return false;

            return CanBoost(m_queuedProduction[index]);
        }

        /// <summary>
        /// The new count goes to the job entity in ECS; the list entry keeps the old ProduceAmount
        /// until the ON_COUNT_CHANGED handler refreshes it.
        /// </summary>
        public void UpdateProductionCount(int index, uint newCount)
        {
            if (index < 0 || index >= m_queuedProduction.Count)
            {
                Debug.LogError($"the index_{index} of module_{m_moduleEntity} production queue is invalid");
                return;
            }
            
            CreateProductionHelper.ChangeProductionCount(m_queuedProduction[index].ProductionEntity, (int)newCount);
        }

        /// <summary>
        /// The boost check takes no job argument, so an invalid index is the only per-job reason
        /// logged.
        /// </summary>
        public void SmartBoostProduction(int index)
        {
            if (index < 0 || index >= m_queuedProduction.Count)
            {
                Debug.LogError($"the index_{index} of module_{m_moduleEntity} production queue is invalid");
                return;
            }
            
            ProductionDataPack dataPack = m_queuedProduction[index];
            if (ProductionHelper.CanSmartBoostProduction())
            {
                ProductionHelper.SmartBoostProduction(dataPack.ProductionEntity);
            }
        }
        
        /// <summary>
        /// Sums units, not entries, over jobs whose first result is the given item, e.g. two
        /// entries of 3 and 2 give 5.
        /// </summary>
        public int GetQueueProductionCount(ItemConfig itemConfig)
        {
            int count = 0;
            foreach (var productionQueueConfig in m_queuedProduction)
            {
                if(productionQueueConfig.QueuedProductionConfig.FirstResultItem.Config == itemConfig)
                    count += (int) productionQueueConfig.ProduceAmount;
            }
            
            return count;
        }
        
        /// <summary>
        /// Total units across all entries; an empty queue gives 0.
        /// </summary>
        public int GetTotalProductionCount()
        {
            int total = 0;
            foreach (var productionQueueConfig in m_queuedProduction)
            {
                total += (int) productionQueueConfig.ProduceAmount;
            }
            
            return total;
        }

        public void CancelProduction(int productionIndex)
        {
            if (productionIndex >= 0 && productionIndex < m_queuedProduction.Count)
            {
                // The job is read before the list is rebuilt, so the index maps to the queue
                // contents the caller saw.
                Entity productionEntity = m_queuedProduction[productionIndex].ProductionEntity;
                RefreshProductionData();
                // Cancels only if the job is still in the rebuilt queue, so a job that finished in
                // the meantime is left alone.
                if (m_queuedProduction.Exists(exist => exist.ProductionEntity == productionEntity))
                    ProductionHelper.CancelProduction(productionEntity);
            }
        }

        /// <summary>
        /// Entries are matched by entity, so a pack taken from an older snapshot still works while
        /// its job is queued.
        /// </summary>
        public void CancelProduction(ProductionDataPack data)
        {
            if (!m_queuedProduction.Exists(exist => exist.ProductionEntity == data.ProductionEntity))
                return;
            
            ProductionHelper.CancelProduction(data.ProductionEntity);
        }

        /// <summary>
        /// Returns false for a pack whose job is no longer in the queue as of the last refresh.
        /// </summary>
        public bool CanBoostProduction(ProductionDataPack data)
        {
            if (!m_queuedProduction.Exists(exist => exist.ProductionEntity == data.ProductionEntity))
                return false;
            
            return CanBoost(data);
        }

        /// <summary>
        /// Same queue-membership guard as CanBoostProduction before the global boost check.
        /// </summary>
        public void SmartBoostProduction(ProductionDataPack data)
        {
            if (!m_queuedProduction.Exists(exist => exist.ProductionEntity == data.ProductionEntity))
                return;
            
            if (ProductionHelper.CanSmartBoostProduction())
            {
                ProductionHelper.SmartBoostProduction(data.ProductionEntity);
            }
        }

        /// <summary>
        /// Returns the first config whose first result matches, so an unlocked config wins over a
        /// locked one for the same item; returns null when none match.
        /// </summary>
        public ProductionConfig GetRelatedProduction(ConfigId resultItemId)
        {
            ProductionConfig result = null;
            foreach (ProductionConfig productionConfig in AllProducts)
            {
                if (productionConfig.FirstResultItem.ItemID == resultItemId)
                {
                    result = productionConfig;
                    break;
                }
            }

            return result;
        }

        #region event listeners

        /// <summary>
        /// Refreshes at once so the new job is in the list before listeners get its data pack; the
        /// point provider is refreshed again after the delay.
        /// </summary>
        private void NotifyModuleProductionStarted(ProductionEvents.AddEvent evt)
        {
            RefreshProductionData();
            for (int i = 0; i < m_queuedProduction.Count; i++)
            {
                if (m_queuedProduction[i].ProductionEntity == evt.Production)
                {
                    OnProductionAdded?.Invoke(m_queuedProduction[i]);
                    //Task.CompletedTask is on DOTS2023, as work around, a Task delay will be good enough
                    DelayNotify(() => m_productionPointDataProvider.RefreshData());
                    break;
                }
            }
        }
        
        /// <summary>
        /// The entry is removed at once so later handlers do not find it; the index found now is
        /// the one reported after the delayed refresh.
        /// </summary>
        private void NotifyModuleProductionCanceled(ProductionEvents.CanceledEvent evt)
        {
            // Jobs are matched by entity Index alone, here and in the other handlers.
            int index = m_queuedProduction.FindIndex(0, existPack => existPack.ProductionEntity.Index == evt.Production.Index);
            if (index > -1)
            {
                m_queuedProduction.RemoveAt(index);
                DelayNotify(() =>
                {
                    RefreshProductionData();
                    OnProductionCanceled?.Invoke(index);
                });
            }
        }

        private void NotifyModuleProductionPartialComplete((Entity buildingEntity,Entity productionEntity) eventPack)
        {
            int index = m_queuedProduction.FindIndex(0, existPack => existPack.ProductionEntity.Index == eventPack.productionEntity.Index);
            if (index > -1)
            {
                DelayNotify(() =>
                {
                    RefreshProductionData();
                    OnProductionCountChanged?.Invoke(index);
                });
            }
        }
        
        private void NotifyModuleProductionProgressChange(ProductionEvents.ProgressChangedEvent evt)
        {
            // The index is captured before the delay, so listeners receive the position the job
            // had when the event arrived.
            int index = m_queuedProduction.FindIndex(0, existPack => existPack.ProductionEntity.Index == evt.Production.Index);
            if (index > -1)
            {
                ProductionProgressComponent prog = ECS.Get<ProductionProgressComponent>(evt.Production);
                // Progress that has reached its required amount raises no progress event.
                if (prog.Current != prog.Required)
                {
                    DelayNotify(() =>
                    {
                        RefreshProductionData();
                        OnProductionProgressChanged?.Invoke(index);
                    });
                }
            }
        }
        
        private void NotifyModuleProductionComplete(ProductionEvents.CompleteEvent evt)
        {
            // The lookup runs on the list from before this event; it is rebuilt only after the
            // delay.
            int index = m_queuedProduction.FindIndex(0, existPack => existPack.ProductionEntity.Index == evt.Production.Index);
            if (index > -1)
            {
                ProductionConfig config = m_queuedProduction[index].QueuedProductionConfig;
                // Global dispatch of the finished config's first result item, or
                // ItemQuantity.Empty when the config has no results.
                EventBus.Dispatch(ProductionEvents.PRODUCTION_QUEUE_COMPLETE, config.HasResultItems ? config.FirstResultItem : ItemQuantity.Empty);
                DelayNotify(() =>
                {
                    RefreshProductionData();
                    OnProductionCompleted?.Invoke(index);
                });
            }
        }

        /// <summary>
        /// Refreshes first so the index and the count listeners read come from the updated queue.
        /// </summary>
        private void NotifyProductionCountChanged(ProductionEvents.CountChangedEvent evt)
        {
            RefreshProductionData();
            int index = m_queuedProduction.FindIndex(0, existPack => existPack.ProductionEntity.Index == evt.Production.Index);
            if (index > -1)
            {
                OnProductionCountChanged?.Invoke(index);
                DelayNotify(() => m_productionPointDataProvider.RefreshData());
            }
        }
        
        #endregion

        /// <summary>
        /// remove everything related to this provider, including events listeners
        /// </summary>
        public void Destroy()
        {
            // Detaches the same five module handlers the constructor registered and drops every
            // subscriber; the provider should not be used afterwards.
            OnProductionQueueUpdate = null;

            EventBus.WithContext(m_moduleEntity).RemoveListener(ProductionEvents.ON_ADDED, NotifyModuleProductionStarted);
            EventBus.WithContext(m_moduleEntity).RemoveListener(ProductionEvents.ON_COUNT_CHANGED, NotifyProductionCountChanged);
            EventBus.WithContext(m_moduleEntity).RemoveListener(ProductionEvents.ON_CANCELED, NotifyModuleProductionCanceled);
            EventBus.WithContext(m_moduleEntity).RemoveListener(ProductionEvents.ON_PROGRESS_CHANGED, NotifyModuleProductionProgressChange);
            EventBus.WithContext(m_moduleEntity).RemoveListener(ProductionEvents.ON_COMPLETE, NotifyModuleProductionComplete);

            OnProductionQueueUpdate = null;
            OnProductionAdded = null;
            OnProductionCanceled = null;
            OnProductionCompleted = null;
            OnProductionCountChanged = null;
            OnProductionProgressChanged = null;
        }

        /// <summary>
        /// Builds a pack for a crafting job from its ProductionConfig, or for a disassembly job
        /// from the config that outputs its first input item, both starting at one unit and zero
        /// points; count and progress components then overwrite those defaults.
        /// </summary>
        private ProductionDataPack CreateDataPack(Entity moduleEntity, Entity productionEntity)
        {
            ProductionDataPack productionDataPack = new ProductionDataPack();
            if (ECS.HasConfig<ProductionConfig>(productionEntity))
            {
                ProductionConfig productionConfig = ECS.GetConfig<ProductionConfig>(productionEntity);
                productionDataPack.ProductionEntity = productionEntity;
                productionDataPack.QueuedProductionConfig = productionConfig;
                productionDataPack.UnitPointRequired = (uint)ProductionHelper.GetRequiredProduction(productionConfig, m_buildingEntity);
                productionDataPack.ProduceAmount = 1;
                productionDataPack.CurrentProductionPoint = 0;
            }
            else if (ECS.Has<DisassembleProductionComponent>(productionEntity))
            {
                // A disassembly job without a ResourceInput buffer yields a default pack with no
                // entity or config.
                if (!ECS.HasDynamicBuffer<ResourceInput>(productionEntity))
                    return new ProductionDataPack();
                
                var inputItemDynamicBuffer = ECS.GetDynamicBuffer<ResourceInput>(productionEntity);
                // Only the first input entry decides which config a disassembly job is shown as.
                var productionConfig = RecyclerHelper.GetProductionWithOutput(inputItemDynamicBuffer[0].Value);
                
                productionDataPack.ProductionEntity = productionEntity;
                productionDataPack.QueuedProductionConfig = productionConfig;
                productionDataPack.UnitPointRequired = (uint)ProductionHelper.GetRequiredProduction(productionConfig, m_buildingEntity);
                productionDataPack.ProduceAmount = 1;
                productionDataPack.CurrentProductionPoint = 0;
            }
            // Applied in every case, so a job with neither a config nor a disassembly component
            // still gets its count and progress.
            if (ECS.Has<ProductionCountComponent>(productionEntity))
            {
                productionDataPack.ProduceAmount = (uint)ECS.Get<ProductionCountComponent>(productionEntity).Counter;
            }
            if (ECS.Has<ProductionProgressComponent>(productionEntity))
            {
                productionDataPack.CurrentProductionPoint = (uint)ECS.Get<ProductionProgressComponent>(productionEntity).Current;
            }

            return productionDataPack;
        }

        private Task DelayNotify()
        {
            return DelayNotifyTask().UnityContinueWith(RefreshAndNotifyChanged);
        }

        /// <summary>
        /// Runs the action through UnityContinueWith once DelayNotifyTask has finished.
        /// </summary>
        private Task DelayNotify(Action delayAction)
        {
            return DelayNotifyTask().UnityContinueWith(delayAction);
        }

        /// <summary>
        /// Four Task.Yield calls in a row, so the continuation runs only after those yields and not
        /// in the event's own call.
        /// </summary>
        private async Task DelayNotifyTask()
        {
            await Task.Yield();
            await Task.Yield();
            await Task.Yield();
            await Task.Yield();
        }

        private void RefreshAndNotifyChanged()
        {
            RefreshProductionData();
            OnProductionQueueUpdate?.Invoke();
        }
        
        //Filter locked subcategory items and move to last page
        //actual sorting item
        private void TempSortProductionConfig()
        {
            // Returns null for configs with no result items; the sorter receives plain objects,
            // hence the cast.
            ItemConfig TempGetConfig(object pc)
            {
                ProductionConfig config = pc as ProductionConfig;
                if (config.ResultItems.Count <= 0)
                    return null;
                
                return config.FirstResultItem.Config;
            }
                
            // Moves locked configs to the end by swapping each with the slot at indexToMove; the
            // index does not advance after a swap, so the swapped-in config is checked next.
            // Example: [A locked, B, C] becomes [C, B, A] with indexToMove 1, then C passes and
            // the loop stops.
            int indexToMove = m_sortedProductionConfigArray.Length - 1;
            int producibleConfigIndex = 0;
            while (producibleConfigIndex < m_sortedProductionConfigArray.Length && producibleConfigIndex != indexToMove)
            {
                // A config counts as locked only when it has requirements and they are not all
                // met.
                if (m_sortedProductionConfigArray[producibleConfigIndex].UnlockRequirements.HasRequirements
                    && !m_sortedProductionConfigArray[producibleConfigIndex].UnlockRequirements.AreAllRequirementsMet(m_sortedProductionConfigArray[producibleConfigIndex].Id))
                {
                    ProductionConfig temp = m_sortedProductionConfigArray[producibleConfigIndex];
                    m_sortedProductionConfigArray[producibleConfigIndex] = m_sortedProductionConfigArray[indexToMove];
                    m_sortedProductionConfigArray[indexToMove] = temp;

                    indexToMove--;
                }
                else
                {
                    producibleConfigIndex++;
                }
            }

            // Copied to object[] because SortArrayByItemConfig takes a ref object[]; the result is
            // cast back into the typed array below.
            object[] newSortedArray = new object[m_sortedProductionConfigArray.Length];
            Array.Copy(m_sortedProductionConfigArray, newSortedArray, m_sortedProductionConfigArray.Length);
            //pack 1
            ItemUtils.SortArrayByItemConfig(ref newSortedArray, 0, indexToMove, TempGetConfig);
            //pack 2
            int firstIndexOfLockedPack = indexToMove + 1;
            // The second call sorts the locked group, starting just after indexToMove and given
            // the number of configs from there to the end.
            ItemUtils.SortArrayByItemConfig(ref newSortedArray, firstIndexOfLockedPack, m_sortedProductionConfigArray.Length - indexToMove - 1, TempGetConfig);

            for (int i = 0; i < newSortedArray.Length; i++)
            {
                m_sortedProductionConfigArray[i] = newSortedArray[i] as ProductionConfig;
            }
        }
    }
}

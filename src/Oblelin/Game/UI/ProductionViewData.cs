/*
 * Builds view models for production. A Building holds one Queue per child module that has an
 * active production or a production queue. Each Queue holds one ProductionViewData per finished,
 * active and queued production entity, in that order. The queue simulates how the building's
 * generated points flow down its list, first over any added days and then for the next day. That
 * simulation writes each entry's current and next-day progress, multiplier and boost. The entries
 * are then refreshed either all at once or one after another with animation. Entries are reused by
 * entity across rebuilds, and the queue also serves as a reorderable list model that notifies
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Production;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class ProductionViewData : ViewData
    {
        /// <summary>
        /// Completed units from ProductionCountComponent.Done, or 0 without that component.
        /// </summary>
        private int m_produceDone;
        private int m_produceAmount = 1;
        /// <summary>
        /// Set by SetPreviewBoost; CalculateProgress reads it to decide whether AppliedBoost gets
        /// the boost amount.
        /// </summary>
        private bool m_applyBoost;
        private bool m_showDone;

        public Queue Owner { get; private set; }
        public Entity Entity { get; private set; }
        public ProductionConfig Config { get; private set; }

        /// <summary>
        /// At least one unit, times the auto-start multiplier. Example: a counter of 3 with
        /// multiplier 2 gives 6, and a counter of 0 gives 1.
        /// </summary>
        public int ProduceAmount => ProduceMultiplier * Mathf.Max(1, m_produceAmount);
        public int ProduceMultiplier { get; private set; } = 1;
        public int ProduceDone => ProduceMultiplier * m_produceDone;
        /// <summary>
        /// Units with any progress: ProduceAmount 4 at normalized progress 0.3 gives ceil(1.2) = 2.
        /// </summary>
        public int ProgressedProduct => Mathf.CeilToInt(ProduceAmount * NormalizedCurrentProgress);
        /// <summary>
        /// Without an owning queue, the plain config cost is used; otherwise the helper computes it
        /// for the queue's building.
        /// </summary>
        public int UnitPointRequired => Owner == null ? Config.RequiredProduction : ProductionHelper.GetRequiredProduction(Config, Owner.Building);
        /// <summary>
        /// Per-unit cost times unit count. Example: 50 points × 3 units = 150.
        /// </summary>
        public int TotalRequired => Mathf.Max(UnitPointRequired, UnitPointRequired * ProduceAmount);
        public int CurrentProgress { get; private set; } = 0;
        public int NextDayProgress { get; private set; } = 0;
        /// <summary>
        /// Progress before the last recorded change, found by subtracting that change from the
        /// current progress; 0 when no change component exists.
        /// </summary>
        public int PreviousDayProgress => ECS.Has<ProductionProgressChangeComponent>(Entity) ? CurrentProgress - ECS.Get<ProductionProgressChangeComponent>(Entity).Value : 0;

        /// <summary>
        /// Days left at the simulated daily rate. Example: 100 remaining with next-day minus
        /// current = 30 gives ceil(3.33) = 4. The early return covers finished work and zero daily
        /// gain, which would otherwise divide by zero.
        /// </summary>
        public int RemainingDaysEstimation
        {
            get
            {
                if(TotalRequired == CurrentProgress || NextDayProgress == CurrentProgress)
                {
                    return 0;
                }

                return Mathf.CeilToInt((float)(RemainingProduction) / (NextDayProgress - CurrentProgress));
            }
        }

        public float NormalizedCurrentProgress => (float)CurrentProgress / TotalRequired;
        public float NormalizedNextDayProgress => (float)NextDayProgress / TotalRequired;
        public float NormalizedPreviousDayProgress => (float)PreviousDayProgress / TotalRequired;
        /// <summary>
        /// Queried from the helper on every access, not cached.
        /// </summary>
        public int BoostAmount
        {
            get
            {
                ProductionHelper.GetBoostProduction(Entity, out _, out var boostAmount);
                return boostAmount;
            }
        }

        public int AppliedBoost { get; private set; }
        public int BoostedProgress => CurrentProgress + AppliedBoost;
        public float NormalizedBoostProgress => (float)BoostedProgress / TotalRequired;

        public int RemainingProduction => TotalRequired - CurrentProgress;

        public override bool IsValid => ECS.Exists(Entity);

        /// <summary>
        /// Reads the config, unit count and stored progress. Owner stays null until a Queue adopts
        /// the entry through AddProduction.
        /// </summary>
        public ProductionViewData(Entity productionEntity, bool showDone)
        {
            m_showDone = showDone;
            Entity = productionEntity;
            Config = ECS.GetConfig<ProductionConfig>(productionEntity);
            m_produceAmount = ECS.Has<ProductionCountComponent>(productionEntity) ? ECS.Get<ProductionCountComponent>(productionEntity).Counter : 1;

            if (ECS.Has<ProductionProgressComponent>(Entity))
            {
                var productionProgress = ECS.Get<ProductionProgressComponent>(Entity);
                CurrentProgress = productionProgress.Current;
            }
        }

        /// <summary>
        /// Only the unit counts are refreshed here; the progress fields are written by the owning
        /// queue's CalculateProgress.
        /// </summary>
        protected override void Refresh(IAnimationProcess process, bool instant)
        {
            UpdateInternalState();
        }

        private void UpdateInternalState()
        {
            // If the entity has been destroyed, the last known counts are kept.
            if (!ECS.Exists(Entity))
                return;

            if (ECS.Has<ProductionCountComponent>(Entity))
            {
                var count = ECS.Get<ProductionCountComponent>(Entity);
                // With showDone, completed units count toward the amount. Example: counter 2 with
                // done 1 gives 3, so TotalRequired covers the done units that CalculateProgress
                // seeds into CurrentProgress.
                m_produceAmount = m_showDone ? (count.Counter + count.Done) : count.Counter;
                m_produceDone = count.Done;
            }
            else
            {
                // The component is absent on this branch, so this resolves to 1 and nothing counts
                // as done.
                m_produceAmount = ECS.Has<ProductionCountComponent>(Entity) ? ECS.Get<ProductionCountComponent>(Entity).Counter : 1;
                m_produceDone = 0;
            }
        }

        /// <summary>
        /// Owner must be set. The owning queue's Update is what turns the flag into AppliedBoost.
        /// </summary>
        public void SetPreviewBoost(bool enable, bool instant = false)
        {
            m_applyBoost = enable;
            UpdateInternalState();
            Owner.Update(AnimationFactory.None, instant);
        }

        /// <summary>
        /// The fields are cast to uint, so each difference is expected to be non-negative.
        /// BoostPoint equals AppliedBoost, and DailyAddPoint is the simulated next-day gain.
        /// </summary>
        public static implicit operator ProductionDataPack(ProductionViewData viewData)
            => new ProductionDataPack()
            {
                ProductionEntity = viewData.Entity,
                ProduceAmount = (uint)viewData.ProduceAmount,
                BoostPoint = (uint)(viewData.BoostedProgress - viewData.CurrentProgress),
                CurrentProductionPoint = (uint)viewData.CurrentProgress,
                DailyAddPoint = (uint)(viewData.NextDayProgress - viewData.CurrentProgress),
                QueuedProductionConfig = viewData.Config,
                UnitPointRequired = (uint)viewData.UnitPointRequired,
            };

        /// <summary>
        /// Groups every production queue under one building entity.
        /// </summary>
        public class Building : ViewData
        {
            public Entity BuildingEntity { get; private set; }
            public IReadOnlyList<Queue> Queues => m_productionQueues;
            /// <summary>
            /// Read from the system on every access.
            /// </summary>
            public int DailyProduction => ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(BuildingEntity);
            public override bool IsValid => ECS.Exists(BuildingEntity);

            private List<Queue> m_productionQueues = new List<Queue>();

            public Building(Entity entity, Func<Entity, bool> filter = null, bool showDone = true)
            {
                BuildingEntity = entity;
                // The building entity must carry a ChildEntityGroup buffer.
                var buffer = ECS.EntityManager.GetBuffer<ChildEntityGroup>(entity);

                for (int i = 0; i < buffer.Length; i++)
                {
                    var childEntity = buffer[i].Value;

                    // Only modules with an active production or a production queue become queues.
                    if (!ECS.Has<ActiveProductionComponent>(childEntity) && !ECS.HasDynamicBuffer<QueuedProduction>(childEntity))
                        continue;

                    if (filter != null && !filter(childEntity))
                        continue;

                    // Queues built here simulate no added days, exclude finished productions and
                    // point back to this building.
                    var productionQueue = new Queue(childEntity, 0, false, this, showDone);
                    m_productionQueues.Add(productionQueue);
                }
            }

            /// <summary>
            /// Every queue adds its work to the same process, so callers can wait on all of them
            /// together.
            /// </summary>
            protected override void Refresh(IAnimationProcess process, bool instant)
            {
                foreach (var queue in Queues)
                {
                    queue.Update(process, instant);
                }
            }
        }

        /// <summary>
        /// One production module's list of productions, plus the simulation of how the building's
        /// daily points are spent along that list.
        /// </summary>
        public class Queue : ViewData, IListModel<ProductionViewData>, IReorderable
        {
            /// <summary>
            /// Snapshot of the previous list, used by AddProduction to reuse existing entries for
            /// the same entity.
            /// </summary>
            private List<ProductionViewData> m_previousProductions = new List<ProductionViewData>();
            private List<ProductionViewData> m_productions = new List<ProductionViewData>();
            
            /// <summary>
            /// Whole days of production to apply before computing the next-day progress.
            /// </summary>
            private int m_addedDays;
            /// <summary>
            /// Sum of next-day progress from the last calculation; the next calculation compares
            /// against it to choose the animation direction.
            /// </summary>
            private int m_totalCalculatedProgress;
            private bool m_showDone;
            private bool m_includeFinishedProduction = true;

            private IListModel<ProductionViewData>.Dispatcher m_dispatcher = new IListModel<ProductionViewData>.Dispatcher();

            public Building Owner { get; private set; }
            public Entity Module { get; private set; }
            public Entity Building { get; private set; }
            public BuildingAddOnConfig Config { get; private set; }
            /// <summary>
            /// A queue without a config is treated as unlocked.
            /// </summary>
            public bool IsUnlocked => Config == null || Config.UnlockRequirements.AreAllRequirementsMet();
            public IReadOnlyList<ProductionViewData> Productions => m_productions;

            public int DailyProduction { get; private set; }
            public int DailyUsedProduction => DailyProduction - DailyRemainingProduction;
            public int DailyRemainingProduction { get; private set; }
            public int DefaultProduction { get; private set; }
            public int QueueSize { get; private set; }
            public ProductionBuildingType BuildingType { get; private set; }
            
            /// <summary>
            /// Null when the queue is empty or its first production no longer exists.
            /// </summary>
            public ProductionViewData FirstInQueue => m_productions.Count > 0 && m_productions[0].IsValid ? m_productions[0] : null;
            public override bool IsValid => ECS.Exists(Module) && ECS.Exists(Building);
            public int Count => m_productions.Count;

            public ProductionViewData this[int index] => m_productions[index];

            /// <summary>
            /// Resolves the building through the module's Parent, fills the list, and starts an
            /// instant progress calculation that is not awaited here.
            /// </summary>
            public Queue(Entity productionQueue, int addedDays = 0, bool includeFinishedProduction = true, Building owner = null, bool showDone = true)
            {
                m_showDone = showDone;
                m_includeFinishedProduction = includeFinishedProduction;
                Owner = owner;
                m_addedDays = addedDays;
                Module = productionQueue;
                Config = ECS.GetConfig<BuildingAddOnConfig>(Module);
                Building = ECS.Get<Parent>(Module).Value;
                RebuildQueue();
                CalculateProgress(instant: true, false).UnityDebugCatch<Exception>();
            }

            /// <summary>
            /// Recalculates progress for the new day count without rebuilding the list.
            /// </summary>
            public async Task SetAddedDays(int addedDays, bool instant)
            {
                m_addedDays = addedDays;
                await CalculateProgress(instant, false);
            }

            /// <summary>
            /// Refreshes the building's production settings and rebuilds the list as finished, then
            /// active, then queued entries. Entities that no longer exist are skipped.
            /// </summary>
            private void RebuildQueue()
            {
                var building = ECS.Get<ProductionBuildingComponent>(Building);
                DefaultProduction = building.DefaultProduction;
                QueueSize = building.DefaultQueueSize;
                BuildingType = building.Type;

                m_previousProductions.Clear();
                // The old entries are saved before clearing so that AddProduction can find them
                // again.
                m_previousProductions.AddRange(m_productions);
                m_productions.Clear();
                
                if (m_includeFinishedProduction && ECS.HasDynamicBuffer<FinishedProduction>(Module))
                {
                    var finishedProductions = ECS.GetDynamicBuffer<FinishedProduction>(Module);

                    foreach (var finishedProduction in finishedProductions)
                    {
                        if(ECS.Exists(finishedProduction.Value))
                        {
                            AddProduction(finishedProduction.Value);
                        }
                    }
                }

                if (ECS.Has<ActiveProductionComponent>(Module))
                {                    
                    var production = ECS.Get<ActiveProductionComponent>(Module).Value;

                    if (ECS.Exists(production))
                    {
                        AddProduction(production);
                    }
                }

                if (ECS.HasDynamicBuffer<QueuedProduction>(Module))
                {
                    var queuedProductions = ECS.GetDynamicBuffer<QueuedProduction>(Module);

                    foreach (var queuedProduction in queuedProductions)
                    {
                        if(ECS.Exists(queuedProduction.Value))
                        {
                            AddProduction(queuedProduction.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// Spends the building's daily points down the list in order, so each entry receives
            /// only what earlier entries left over. Example: 20 points per day over 3 added days
            /// gives a budget of 60. If the first entry needs 30 more, it takes 30 and the next
            /// entry gets the remaining 30.
            /// </summary>
            private async Task CalculateProgress(bool instant, bool sequentialUpdate = false)
            {
                int generatedProduction = ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(Building);
                int totalProduction = generatedProduction * m_addedDays;
                
                DailyProduction = generatedProduction;
                int totalCalculatedProgress = 0;
                for (int i = 0; i < m_productions.Count; i++)
                {
                    var production = m_productions[i];
                    // The multiplier is reset first, because the auto-start loops below increase
                    // it from scratch on every calculation.
                    production.ProduceMultiplier = 1;
                    production.UpdateInternalState();

                    // Progress starts from the cost of units already completed, but only when done
                    // units are shown.
                    production.CurrentProgress = m_showDone ? production.UnitPointRequired * production.ProduceDone : 0;
                    
                    if (ECS.Has<ProductionFinishedComponent>(production.Entity))
                    {
                        // Finished productions are shown as full, use no points and are left out
                        // of the total.
                        production.NextDayProgress = production.CurrentProgress = production.TotalRequired;
                    }
                    else
                    {
                        if (ECS.Has<ProductionProgressComponent>(production.Entity))
                        {
                            production.CurrentProgress += ECS.Get<ProductionProgressComponent>(production.Entity).Current;
                        }

                        // With auto-start, a production that completes restarts, so surplus points
                        // keep flowing into the same entry instead of the next one.
                        bool autoStart = ECS.Has<AutoStartProductionComponent>(Module);

                        // Update the current progress.
                        do
                        {
                            // Takes the smaller of what this entry still needs and what remains of
                            // the multi-day budget.
                            int currentDayPoint = Mathf.Min(production.RemainingProduction, totalProduction);
                            production.CurrentProgress += currentDayPoint;
                            totalProduction -= currentDayPoint;

                            if (autoStart && production.RemainingProduction == 0)
                            {
                                // Completing raises the multiplier, which raises TotalRequired.
                                // Example: 1 unit at 50 points reaches 50, the multiplier becomes
                                // 2, and the entry now needs 100.
                                production.ProduceMultiplier += 1;
                            }
                        } while (autoStart && totalProduction > 0);

                        // The preview boost only counts when SetPreviewBoost enabled it.
                        production.AppliedBoost = production.m_applyBoost ? production.BoostAmount : 0;
                        production.NextDayProgress = production.CurrentProgress;

                        do
                        {
                            // The boost reduces how many daily points this entry can absorb but is
                            // not added to NextDayProgress. Example: total 100, current 70, boost
                            // 10 and 40 daily points left give min(20, 40) = 20, leaving 20 for
                            // the next entries. The Max keeps the value from going negative.
                            int nextDayPoint = Mathf.Max(0, Mathf.Min(production.TotalRequired - production.NextDayProgress - production.AppliedBoost, generatedProduction));
                            production.NextDayProgress += nextDayPoint;
                            generatedProduction -= nextDayPoint;

                            if (autoStart && production.NextDayProgress + production.AppliedBoost >= production.TotalRequired)
                            {
                                production.ProduceMultiplier += 1;
                            }

                        } while (autoStart && generatedProduction > 0);

                        totalCalculatedProgress += production.NextDayProgress;
                    }
                }

                // Daily points that no entry could absorb.
                DailyRemainingProduction = generatedProduction;

                int previousTotalProgress = m_totalCalculatedProgress;
                m_totalCalculatedProgress = totalCalculatedProgress;

                // Entries animate one at a time, each waiting for the previous one. The order runs
                // front to back when total progress grew, and back to front otherwise.
                if (sequentialUpdate)
                {
                    if (totalCalculatedProgress > previousTotalProgress)
                    {
                        for (int i = 0; i < m_productions.Count; i++)
                        {
                            var animationProcess = AnimationFactory.Create();
                            m_productions[i].Update(animationProcess, instant);
                            await animationProcess.Wait();
                        }
                    }
                    else
                    {
                        for (int i = m_productions.Count - 1; i >= 0; i--)
                        {
                            var animationProcess = AnimationFactory.Create();
                            m_productions[i].Update(animationProcess, instant);
                            await animationProcess.Wait();
                        }
                    }
                }
                else
                {
                    // Otherwise every entry is updated at once with no animation.
                    foreach (var data in m_productions)
                    {
                        data.Update(AnimationFactory.None, instant);
                    }
                }
            }

            /// <summary>
            /// Reuses the previous entry for the same entity when there is one, keeping its state,
            /// and appends the entry so that list order follows call order.
            /// </summary>
            private ProductionViewData AddProduction(Entity production)
            {
                var previousViewData = m_previousProductions?.Find(d => d.Entity == production);

                var productionViewData = previousViewData != null ? previousViewData : new ProductionViewData(production, m_showDone);
                productionViewData.Owner = this;
                m_productions.Add(productionViewData);
                
                return productionViewData;
            }

            /// <summary>
            /// The list is rebuilt before the calculation because the calculation walks the fresh
            /// list. The calculation task is added to the process so callers can wait for it.
            /// </summary>
            protected override void Refresh(IAnimationProcess process, bool instant)
            {
                RebuildQueue();
                process.Add(CalculateProgress(instant));
            }

            #region List Model
            public void Register(IListModelListener<ProductionViewData> listener, int priority)
            {
                m_dispatcher.Register(listener, priority);
            }

            public void Release(IListModelListener<ProductionViewData> listener)
            {
                m_dispatcher.Release(listener);
            }

            /// <summary>
            /// Listeners learn the move before the queue updates.
            /// </summary>
            public void Move(int from, int to)
            {
                var viewData = m_productions[from];
                m_productions.RemoveAt(from);
                m_productions.Insert(to, viewData);

                m_dispatcher.DispatchMoved(viewData, from, to);
                Update(AnimationFactory.None, false);
            }

            /// <summary>
            /// Appends the production at the end of the list.
            /// </summary>
            public void Add(Entity production)
            {
                var viewData = AddProduction(production);
                m_dispatcher.DispatchAdd(viewData);
                Update(AnimationFactory.None, false);
            }

            /// <summary>
            /// The entity must be in the list; otherwise the index is -1 and the indexer throws.
            /// </summary>
            public void Remove(Entity production)
            {
                var index = m_productions.FindIndex(p => p.Entity == production);
                var viewData = m_productions[index];
                m_productions.RemoveAt(index);

                m_dispatcher.DispatchRemoved(viewData, index);
                Update(AnimationFactory.None, false);
            }
            #endregion
        }
    }
}

/*
 * Shows a building's manual crafting queue as a fixed number of rows and keeps them in step with
 * the production data provider. Setup binds one provider as data source, event source and queue
 * controller, builds the rows once, and redraws them. Queue events from the provider redraw rows
 * or replace them. Clicks on a row are passed to the controller, using the row's position as the
 * queue index. Rows are kept in queue order, so row i always shows queue entry i.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    /// <summary>
    /// Implements IProductionQueueListener so the provider can push count, progress, add, cancel
    /// and complete events to it.
    /// </summary>
    public class ManualCraftModuleUI : MonoBehaviour, IProductionQueueListener
    {
        [SerializeField]
        private ListView m_tempProductionQueueListView;
        [SerializeField]
        private ManualCraftListElementUI m_craftListElementUIPrefab;

        /// <summary>
        /// Also serves as the event provider and queue controller below, since Setup assigns the
        /// same object to all three.
        /// </summary>
        private ProductionDataProvider m_dataProvider = null;
        private IProductionPointDataProvider m_productionPointDataProvider = null;
        private ITempProductionEventProvider<IProductionQueueListener> m_productionEventProvider = null;
        private IProductionQueueController m_productionQueueController = null;

        /// <summary>
        /// Set by InitList so the rows are built only once, whether OnEnable or Setup runs first.
        /// </summary>
        private bool m_hasInit = false;

        public void Setup(ProductionDataProvider dataProvider)
        {
            // Removes this listener from the previously bound provider first, so calling Setup
            // again does not leave it registered twice.
            m_productionEventProvider?.RemoveProductionEventListener(this);
            m_dataProvider = dataProvider;
            m_productionPointDataProvider = dataProvider.PointDataProvider;

            m_productionEventProvider = dataProvider;
            m_productionQueueController = dataProvider;

            m_productionEventProvider.AddProductionEventListener(this);

            // Rows are built only once; later calls reuse them and only redraw.
            if (!m_hasInit)
            {
                InitList();
            }

            TempRefresh();
        }

        /// <summary>
        /// Detaches from the provider and blanks every row; Setup must be called again before the
        /// module shows any queue.
        /// </summary>
        public void UnBindProvider()
        {
            m_productionEventProvider?.RemoveProductionEventListener(this);
            m_productionEventProvider = null;
            m_productionPointDataProvider = null;
            m_productionQueueController = null;

            for (int i = 0; i < m_tempProductionQueueListView.Count; i++)
            {
                if (m_tempProductionQueueListView[i] is ManualCraftListElementUI craftListElement)
                {
                    craftListElement.SetEmpty(i);
                }
            }
        }

        /// <summary>
        /// Indexes outside the row range are ignored; any valid change redraws every row, not just
        /// the changed one.
        /// </summary>
        public void OnProductionCountChanged(int productionIndex)
        {
            if (productionIndex < 0 || productionIndex > m_tempProductionQueueListView.Count - 1)
            {
                return;
            }

            TempRefresh();
        }

        /// <summary>
        /// Rebuilds every row from the controller's queue: each row is cleared, then rows below the
        /// queue length get their entry. If the provider has overflow points, the first row after
        /// the last entry shows the unused daily points (total minus used). Example: 2 queued
        /// entries and 5 rows give filled rows 0 and 1, row 2 showing the leftover points, and rows
        /// 3 and 4 empty.
        /// </summary>
        private void TempRefresh(bool instant = false)
        {
            IReadOnlyList<ProductionDataPack> list = m_productionQueueController.QueuedProduction;

            for (var i = 0; i < m_tempProductionQueueListView.Count; i++)
            {
                if (m_tempProductionQueueListView[i] is ManualCraftListElementUI craftListElement)
                {
                    craftListElement.SetEmpty(i);

                    if (i < list.Count)
                    {
                        craftListElement.Setup((list[i], m_dataProvider.ParentBuildingEntity));
                        craftListElement.SetUIIndex(i);
                    }
                    else
                    {
                        if (m_productionPointDataProvider.HasOverflowPoints && i == list.Count)
                        {
                            craftListElement.TempShowExtra(true, m_productionPointDataProvider.TotalDailyPoint - m_productionPointDataProvider.UsedDailyPoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the row count constant: the row at the cancelled index is unhooked and removed,
        /// and a fresh empty row with the same four handlers is added at the end before the redraw.
        /// </summary>
        public void OnProductionCanceled(int productionIndex)
        {
            (m_tempProductionQueueListView[productionIndex] as ManualCraftListElementUI).RemoveListeners();
            m_tempProductionQueueListView.RemoveAt(productionIndex);

            var newHead = m_tempProductionQueueListView.Add<ManualCraftListElementUI>(m_craftListElementUIPrefab);
            newHead.OnBoostClicked += OnProductionBoostClicked;
            newHead.OnProductionCanceledClicked += OnProductionCancelClicked;
            newHead.OnProductionUpdateClicked += OnProductionUpdateClicked;
            newHead.OnBoostPreview += OnProductionBoostPreview;
            newHead.SetEmpty(m_tempProductionQueueListView.Count - 1);
            TempRefresh(true);
        }

        /// <summary>
        /// Same row replacement as a cancel: the finished row is removed, an empty one is appended,
        /// and all rows are redrawn.
        /// </summary>
        public void OnProductionCompleted(int productionIndex)
        {
            (m_tempProductionQueueListView[productionIndex] as ManualCraftListElementUI).RemoveListeners();
            m_tempProductionQueueListView.RemoveAt(productionIndex);

            var newHead = m_tempProductionQueueListView.Add<ManualCraftListElementUI>(m_craftListElementUIPrefab);
            newHead.OnBoostClicked += OnProductionBoostClicked;
            newHead.OnProductionCanceledClicked += OnProductionCancelClicked;
            newHead.OnProductionUpdateClicked += OnProductionUpdateClicked;
            newHead.OnBoostPreview += OnProductionBoostPreview;
            newHead.SetEmpty(m_tempProductionQueueListView.Count - 1);
            TempRefresh(true);
        }

        public void OnProductionProgressChanged(int productionIndex)
        {
            if (productionIndex < 0 || productionIndex > m_tempProductionQueueListView.Count - 1)
            {
                return;
            }

            TempRefresh();
        }

        /// <summary>
        /// Fills only the first empty row with the new entry, then stops. If overflow points exist
        /// and the queue is still shorter than the row count, the row right after it shows the
        /// leftover daily points.
        /// </summary>
        public void OnProductionAdded(ProductionDataPack addedDataPack)
        {
            for (int i = 0; i < m_tempProductionQueueListView.Count; i++)
            {
                if (m_tempProductionQueueListView[i] is ManualCraftListElementUI currentElement && currentElement.IsEmpty)
                {
                    currentElement.Setup((addedDataPack, m_dataProvider.ParentBuildingEntity));
                    currentElement.SetUIIndex(i);

                    if (m_productionPointDataProvider.HasOverflowPoints && (m_productionQueueController.QueuedProductionCount < m_tempProductionQueueListView.Count))
                    {
                        var nextElement = m_tempProductionQueueListView[i + 1] as ManualCraftListElementUI;
                        nextElement.TempShowExtra(true, m_productionPointDataProvider.TotalDailyPoint - m_productionPointDataProvider.UsedDailyPoint);
                    }

                    break;
                }
            }
        }

        private void OnProductionCancelClicked(ManualCraftListElementUI craftingItemUI)
        {
            // Item1 of the row's data is its ProductionDataPack; the controller finds the entry
            // from that.
            m_productionQueueController.CancelProduction(craftingItemUI.Data.Item1);
        }

        private void OnProductionBoostClicked(ManualCraftListElementUI craftingItemUI)
        {
            m_productionQueueController.SmartBoostProduction(craftingItemUI.Data.Item1);
        }

        private void OnProductionUpdateClicked(ManualCraftListElementUI craftingItemUI, ProductionDataPack updatedData)
        {
            // The row's list position doubles as the queue index, since the rows mirror the queue
            // order.
            int index = m_tempProductionQueueListView.IndexOf(craftingItemUI);
            if (index > -1)
            {
                m_productionQueueController.UpdateProductionCount(index, updatedData.ProduceAmount);
            }
        }

        /// <summary>
        /// Previews a smart boost on the hovered row without changing the queue through the
        /// controller. The boosted entry's remaining requirement is cut by its smart boost points,
        /// and that entry's daily points then flow down the queue. Each entry takes as much as it
        /// still needs, and the rest passes on. Turning the preview off redraws everything from the
        /// queue.
        /// </summary>
        private void OnProductionBoostPreview(ManualCraftListElementUI preBoostListElementUI, bool previewOn)
        {
            int index = m_tempProductionQueueListView.IndexOf(preBoostListElementUI);
            // Rows not found and the last row get no preview.
            if (index < 0 || index >= m_tempProductionQueueListView.Count - 1)
            {
                return;
            }

            var list = m_productionQueueController.QueuedProduction;
            if (previewOn)
            {
                // The boosted entry's own daily points are the amount spread over it and the
                // entries below.
                var extraDailyProduction = list[index].DailyAddPoint;

                for (int i = index; i < m_tempProductionQueueListView.Count; i++)
                {
                    if (m_tempProductionQueueListView[i] is ManualCraftListElementUI craftListElement)
                    {
                        if (i < list.Count)
                        {
                            ProductionDataPack packData = list[i];
                            var requiredProduction = packData.UnitPointRequired * packData.ProduceAmount;
                            var restRequiredProduction = packData.DailyAddPoint + packData.CurrentProductionPoint;
                            // Remaining need is the full cost minus daily and current points.
                            // Example: 10 points per unit, 2 units, 10 current and 3 daily leave
                            // 20 - 13 = 7.
                            var req = requiredProduction - restRequiredProduction;

                            if (i == index)
                            {
                                var boostPoint = (uint)ProductionDataProvider.GetSmartBoostPoint(packData);

                                packData.BoostPoint = boostPoint;

                                // The boost either reduces the need or, if larger, clears it. With
                                // the example above, a boost of 8 clears it to 0.
                                if (req >= boostPoint)
                                {
                                    req -= boostPoint;
                                }
                                else
                                {
                                    req = 0;
                                }
                            }

                            if (extraDailyProduction > 0)
                            {
                                // Each entry gets the smaller of its need and the remaining
                                // surplus. In the example, the entry needs 0, so all 3 points pass
                                // to the next entry.
                                packData.DailyAddPoint += extraDailyProduction >= req ? req : extraDailyProduction;
                                extraDailyProduction = extraDailyProduction > req ? extraDailyProduction - req : 0;
                            }


                            craftListElement.Setup((packData, m_dataProvider.ParentBuildingEntity));
                        }
                        else
                        {
                            craftListElement.SetEmpty(i);
                        }
                    }
                }
            }
            else
            {
                TempRefresh();
            }
        }

        /// <summary>
        /// Unhooks and removes any existing rows, then creates TEMP_CRAFT_QUEUE_LENGTH empty rows.
        /// Each row is wired to the four row events and tagged with its index.
        /// </summary>
        private void InitList()
        {
            for (int i = 0; i < m_tempProductionQueueListView.Count; i++)
            {
                if (m_tempProductionQueueListView[i] is ManualCraftListElementUI craftListElement)
                {
                    craftListElement.RemoveListeners();
                }
            }
            
            m_tempProductionQueueListView.Clear();

            for (var i = 0; i < ProductionDataProvider.TEMP_CRAFT_QUEUE_LENGTH; i++)
            {
                var element = m_tempProductionQueueListView.Add<ManualCraftListElementUI>(m_craftListElementUIPrefab);
                element.OnBoostClicked += OnProductionBoostClicked;
                element.OnProductionCanceledClicked += OnProductionCancelClicked;
                element.OnProductionUpdateClicked += OnProductionUpdateClicked;
                element.OnBoostPreview += OnProductionBoostPreview;
                element.SetEmpty(i);
            }

            m_hasInit = true;
        }

        /// <summary>
        /// Builds the rows when the object becomes active, even before any provider is bound.
        /// </summary>
        private void OnEnable()
        {
            if (!m_hasInit)
            {
                InitList();
            }
        }
    }
}

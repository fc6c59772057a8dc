/*
 * Modal window for a farmhouse. Setup gathers every FarmingConfig from the object database into a
 * recipe list and wraps the building in view data built with a module filter that keeps modules
 * having a ProductionAddonComponent. It then binds the slot list, selector, building views, point
 * tooltip and daily point count to that building. Showing and hiding add and remove the close and
 * recipe handlers. Picking a recipe puts one unit into the first free queue, or shows the
 * queue-full message when no queue is free.
 */
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using I2.Loc;
using Oblelin.Game.Building.Farmhouse;
using System.Collections.Generic;

namespace Oblelin.Game.UI.Production
{
    public class FarmHouseUI : UIModalWindow
    {
        [SerializeField]
        private EntityViewDispatcher m_buildingViewDispatcher;
        [SerializeField]
        private OblelinButton m_closeButton;

        [SerializeField, Header("production point")]
        private IntegerTextTarget m_dailyPointNumberText;

        [SerializeField]
        private TooltipElement m_pointTooltip;

        [SerializeField, Header("farming module")]
        private ProductionSelectUI m_farmingSelector;
        [SerializeField]
        private DataList<ProductionViewData.Queue, FarmingSlotUI> m_slots;
        [SerializeField]
        private DataReceiver<Entity>[] m_buildingViews;

        [SerializeField]
        private LocalizedString m_queueFullErrorMessage;

        /// <summary>
        /// Assigned in Setup and read on every selection, so Setup must run before a recipe can be
        /// picked.
        /// </summary>
        private ProductionViewData.Building m_buildingData;

        public void Setup(Entity farmhouseBuilding)
        {
            // Each FarmingConfig is cast to ProductionConfig so that the selector can read the
            // list through IProductionProductsProvider.
            RecipeList productList = new RecipeList(){
                AvailableRecipes = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<FarmingConfig>(null, null).Select((config)=>{
                    return (ProductionConfig)config;
                }).ToList(),
            };
            m_buildingData = new ProductionViewData.Building(farmhouseBuilding, module => module.Has<ProductionAddonComponent>());
            m_slots.Initialize(m_buildingData.Queues);
            m_farmingSelector.Setup(productList, farmhouseBuilding);
            m_buildingViews.Setup(farmhouseBuilding);
            m_pointTooltip.SetBinder(go => {
                go.ISetup(farmhouseBuilding);
            });
            m_buildingViewDispatcher.Setup(farmhouseBuilding);
            // The daily point count is read from GeneratedProductionSystem once, at Setup, and set
            // without animation. Nothing here updates it while the window stays open.
            m_dailyPointNumberText.Set(ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(farmhouseBuilding), AnimationFactory.None);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();

            m_farmingSelector.OnProductionConfigSelected += OnProductionConfigSelected;
            m_closeButton.OnClick.AddListener(RemoveWinodw);
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();

            m_farmingSelector.OnProductionConfigSelected -= OnProductionConfigSelected;
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
        }

        private void OnProductionConfigSelected(ProductionConfig productionConfig)
        {
            // A queue qualifies only if it is unlocked and holds no productions. With queues
            // [locked, busy, unlocked and empty], the third one is chosen.
            var queue = m_buildingData.Queues.FirstOrDefault(queue => queue.IsUnlocked && queue.Productions.Count == 0);
            if (queue == null)
            {
                UITooltipManager.ShowCursorMessage<UIWidget>(
                    SingletonScriptableObject<GlobalUIConfig>.Instance.ErrorCursorTooltip,
                    m_queueFullErrorMessage
                );

                return;
            }
            
            // Creates one unit with warehouse input and output, owned by the chosen queue's
            // module. No ingredient check is made before this call.
            CreateProductionHelper.CreateProduction(new CreateProductionData()
            {
                Amount = 1, 
                Config = productionConfig, 
                InputStorage = Storage.StorageType.Warehouse, 
                OutputStorage = Storage.StorageType.Warehouse, 
                Owner  = queue.Module
            });
            // Refreshes only the chosen queue's view, without animation, so its slot shows the new
            // production.
            queue.Update(AnimationFactory.None);
        }
        /// <summary>
        /// Products provider over a plain list. Both interface members read the same list, so the
        /// count and the contents always agree.
        /// </summary>
        private struct RecipeList : IProductionProductsProvider
        {
            public List<ProductionConfig> AvailableRecipes;
            IReadOnlyList<ProductionConfig> IProductionProductsProvider.AllProducts => AvailableRecipes;
            int IProductionProductsProvider.ProductCount => AvailableRecipes.Count;
        }
    }
}

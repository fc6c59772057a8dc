/*
 * Drives the controls for one production entry: a cancel button, a boost button showing its
 * action-point cost, and a count input whose upper bound comes from warehouse stock. OnDataSet
 * subscribes to button clicks, highlight events from the boost button's dispatcher, action-point
 * change events and the count input's confirm event. OnDataRelease removes each of those, so the
 * two must be kept paired. Hovering the boost button toggles a boost preview on the data, and a
 * confirmed count goes to CreateProductionHelper.ChangeProductionCount.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Events;
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Production;

namespace Oblelin.Game.UI 
{
    using Production;
    using Storage;
    using Item;

    public class ProductionManipulatorUI : DataReceiver<ProductionViewData>, IUIEventListener
    {
        [UnityEngine.SerializeField] OblelinRightClickButton m_cancelButton = null;
        [UnityEngine.SerializeField] OblelinButton m_boostButton = null;
        [UnityEngine.SerializeField] NumberTarget m_boostCost = default;
        [UnityEngine.SerializeField] NumberRangeInputer m_countInput = null; 

        protected override void OnDataRelease(ProductionViewData data) 
        {
            ((IUIEventProvider)m_boostButton).LinkedDispatcher.Release(this);
            m_boostButton.OnClick.RemoveListener(OnBoostProduction);
            m_cancelButton.OnClick.RemoveListener(OnCancelProduction);
            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);

            if (m_countInput)
            {
                m_countInput.OnNumberConfirm -= OnCountChanged; 
            }
        }
        protected override void OnDataSet(ProductionViewData data) 
        {
            ((IUIEventProvider)m_boostButton).LinkedDispatcher.Register(this, (UIEventMask)UIEvent.Highlight);
            m_boostButton.OnClick.AddListener(OnBoostProduction);
            m_cancelButton.OnClick.AddListener(OnCancelProduction);
            UpdateBoostButton();        
            EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);

            if (m_countInput)
            {
                // Minimum is 1 and the current amount is the start value. The maximum is passed as
                // a method, so each call reads the warehouse again.
                m_countInput.Setup(1, GetMaxAvailableCraftAmount, Data.ProduceAmount);
                m_countInput.OnNumberConfirm += OnCountChanged;
            }
        }

        protected override void OnDataUpdated(IAnimationProcess process, bool instant) 
        {
            base.OnDataUpdated(process, instant);

            if (m_countInput)
            {
                // NOTE: Should be bug from progress bar refresh, the inputer won't be able to align
                // if don't force refresh. However dynamically modify the same slider MaxValue can trigger this callback
                // so it should avoid the infinite loop
                m_countInput.Setup(1, GetMaxAvailableCraftAmount, Data.ProduceAmount);
            }
        }

        /// <summary>
        /// A change in action points can change whether boost is allowed and what it costs, so the
        /// whole button state is rebuilt.
        /// </summary>
        private void OnStaminaChanged(ActionPointEvent.EventData evt)
        {
            UpdateBoostButton();
        }

        private void UpdateBoostButton()
        {
            // Clickability comes from the boost check, visibility from the UI manager's boost
            // setting, and the displayed cost from this entry's entity.
            m_boostButton.Interactable       = ProductionHelper.CanSmartBoostProduction();
            m_boostButton.gameObject.SetActive(UIManager.Instance.IsBoostEnabled());
            m_boostCost.Set(ProductionHelper.GetBoostAP(Data.Entity));
        }

        private void OnCancelProduction()
        {
            if (ECS.Exists(Data.Entity))
            {
                ProductionHelper.CancelProduction(Data.Entity);
                // After a successful cancel, the entry clears at once with no animation. Nothing
                // happens if the entity no longer exists.
                Clear(true, AnimationFactory.None);
            }
        }

        private void OnBoostProduction()
        {
            // This is the same check that sets Interactable, run again at click time.
            if (ProductionHelper.CanSmartBoostProduction())
            {
                ProductionHelper.SmartBoostProduction(Data.Entity);
            }
        }

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)    
        {
            // The preview is shown only while the boost button is highlighted and interactable.
            // Losing the highlight turns the preview off.
            Data.SetPreviewBoost(evtData.Enable && evtData.State.IsActive(UIEvent.Interactable));
        }


        private int GetMaxAvailableCraftAmount()
        {
            if (Data.Config)
            {
                var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

                // The equipment limit applies only when the first result item is equipment. A
                // recipe with no result items uses the general item limit.
                int maxCapacity = Data.Config.ResultItems.Count == 0 || Data.Config.FirstResultItem.Config.ItemType != ItemType.Equipment
                                ? ProductionHelper.ITEM_CRAFT_LIMIT
                                : ProductionHelper.EQUIPMENT_CRAFT_LIMIT;

                // For a disassemble entry the stock that counts is the result items held in the
                // warehouse. Otherwise it is the required ingredients.
                int availableCount = 
                    ProductionHelper.GetRecycleType(Data.Entity) == RecycleType.Disassemble
                    ? ProductionHelper.GetMaxAvailableCraftAmount(warehouse, Data.Config.ResultItems) 
                    : ProductionHelper.GetMaxAvailableCraftAmount(warehouse, Data.Config.RequiredItems) ;

                // The amount already queued is added back. For example, with a limit of 10, stock
                // for 3 more and 4 queued, the result is min(10, 7) = 7.
                return UnityEngine.Mathf.Min(maxCapacity, availableCount + Data.ProduceAmount);
            }

            // Without a config the maximum is 0.
            return 0;
        }

        private void OnCountChanged(int nextValue)
        {
            CreateProductionHelper.ChangeProductionCount(Data.Entity, nextValue);
        }
    }
}

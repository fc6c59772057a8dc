/*
 * One row of a manual crafting queue, bound to a production data pack and an entity. When data is
 * set, it fills the item name, index, progress, stamina cost and amount input. It also raises
 * custom UI states for having a production and for crafting equipment, and releasing the data
 * clears them. Row clicks, boost activation, amount confirmation and boost highlights are only
 * forwarded through events; the owner acts on them and can drop every handler with
 * RemoveListeners. While enabled, the row also listens for stamina changes to keep the boost
 * control's interactable state current.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using I2.Loc;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class ManualCraftListElementUI : DataWidget<(ProductionDataPack, Entity)>, IUIEventListener, IUICustomEventProvider, IUIEventProvider
    {
        [SerializeField]
        private TMP_Text m_itemIndexText;
        [SerializeField]
        private ProductionProcessStatusUI m_productionStatus;

        [SerializeField, Header("functional stuff")]
        private Localize m_itemNameTextLoc;
        [SerializeField]
        private TMP_Text m_unitCurrentPorgressNumberText;
        [SerializeField]
        private TMP_Text m_totalRequiredNumberText;
        [SerializeField]
        private NumberRangeInputer m_numberInput;

        [SerializeField]
        private OblelinRightClickButton m_elementButton;
        [SerializeField]
        private OblelinButton m_boostButton;
        [SerializeField]
        private OblelinHoldButton m_holdBoostBtn;
        /// <summary>
        /// Each manager receives the same STAMINA value whenever data is set.
        /// </summary>
        [SerializeField]
        private LocalizationParamsManager[] m_boostInfoParams;
        [SerializeField]
        private UIEventDispatcher m_boostButtonDispatcher;

        [SerializeField, Header("empty state stuff")]
        private GameObject m_todayAddProgressFill;
        [SerializeField]
        private TMP_Text m_todayPointTip;
        [SerializeField]
        private LocalizationParamsManager m_tempParamsManager;

        [SerializeField]
        private bool m_canBoost = true;

        public event System.Action<ManualCraftListElementUI> OnProductionCanceledClicked;
        public event System.Action<ManualCraftListElementUI> OnBoostClicked;
        /// <summary>
        /// Sends the row together with a data pack carrying the confirmed amount. The row itself
        /// applies nothing.
        /// </summary>
        public event ProductionUpdateClicked OnProductionUpdateClicked;
        public event System.Action<ManualCraftListElementUI, bool> OnBoostPreview;

        /// <summary>
        /// Zero-based position. A negative value blanks the index text; otherwise the text shows
        /// DataIndex + 1, so 0 displays "1".
        /// </summary>
        public int DataIndex { get; private set; }
        /// <summary>
        /// Depends only on whether a production config is queued, not on the entity.
        /// </summary>
        public bool IsEmpty => Data.Item1.QueuedProductionConfig == null;

        /// <summary>
        /// Cached once, so AdditionalEvents returns the same Type every time; it exposes the enum
        /// of extra state flags through IUICustomEventProvider.
        /// </summary>
        private static readonly System.Type _additionalEvents = typeof(AdditionalUIState);
        public System.Type AdditionalEvents => _additionalEvents;
        enum AdditionalUIState
        {
            /// <summary>
            /// Each value is a single bit, so each state maps to exactly one bit when cast to
            /// UIEventMask.
            /// </summary>
            HasProduction = 1 << 19,
            CraftingEquipment = 1 << 20,
        }

        /// <summary>
        /// Toggles the today-progress fill and tip together and writes the point count into the
        /// POINT parameter. When hiding, unusedPoint defaults to 0.
        /// </summary>
        public void TempShowExtra(bool show, int unusedPoint = 0)
        {
            m_todayAddProgressFill.SetActive(show);
            m_todayPointTip.enabled = show;
            m_tempParamsManager.SetParameterValue("POINT", unusedPoint.ToString());
        }

        /// <summary>
        /// Binds the shared empty pack with Entity.Null, which OnDataSet returns from straight
        /// away. It then clears the HasProduction state, sets the index and hides the extras.
        /// </summary>
        public void SetEmpty(int index)
        {
            Setup((ProductionDataPack.EmptyData, Entity.Null));
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.HasProduction, false, false);

            DataIndex = index;
            m_itemIndexText.text = DataIndex < 0 ? string.Empty : (DataIndex+1).ToString();

            TempShowExtra(false);
        }

        public void SetUIIndex(int index)
        {
            DataIndex = index;
            m_itemIndexText.text = DataIndex < 0 ? string.Empty : (DataIndex+1).ToString();
        }

        /// <summary>
        /// Clears all four events at once, dropping every subscriber, so a reused row starts with
        /// no handlers.
        /// </summary>
        public void RemoveListeners()
        {
            OnProductionCanceledClicked = null;
            OnBoostClicked = null;
            OnProductionUpdateClicked = null;
            OnBoostPreview = null;
        }

        protected override void OnDataSet((ProductionDataPack, Entity) data)
        {
            // Empty packs and missing entities return before any label is touched. SetEmpty is
            // what sets up the empty look.
            if (data.Item1.IsEmpty || !data.Item2.Exists())
            {
                return;
            }

            TempShowExtra(false);

            // The item name comes from the first result item of the queued config.
            var productionConfig = Data.Item1.QueuedProductionConfig;
            var resultItemQuantity = productionConfig.FirstResultItem;
            var itemConfig = resultItemQuantity.Config;
            var itemGeneralInfo = itemConfig.ItemGeneralInfo;
            m_itemNameTextLoc.SetLocalizedString(itemGeneralInfo.Name);
            m_itemIndexText.text = DataIndex < 0 ? string.Empty : (DataIndex + 1).ToString();
            m_productionStatus.Setup(Data);

            // Total points are amount times the per-unit cost, so 3 units at 40 points each shows
            // 120.
            m_totalRequiredNumberText.text = (Data.Item1.ProduceAmount * Data.Item1.UnitPointRequired).ToString();
            m_unitCurrentPorgressNumberText.text = Data.Item1.CurrentProductionPoint.ToString();
            // The boost stamina cost is cast to int for display.
            var stamina = (int)ProductionDataProvider.GetSmartBoostStaminaCost(Data.Item1);
            foreach (var paramsManager in m_boostInfoParams)
            {
                paramsManager.SetParameterValue("STAMINA", stamina.ToString());
            }

            // The input's range starts at 1. Its maximum comes from GetMaxAvailableCraftAmount,
            // passed as a method rather than a value, and its start value is the queued amount.
            m_numberInput.Setup(1, GetMaxAvailableCraftAmount, (int)Data.Item1.ProduceAmount);

            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.CraftingEquipment, itemConfig.ItemType == ItemType.Equipment, true);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.HasProduction, true, true);

            // A hold-to-boost button takes priority; the plain boost button is updated only when
            // no hold button is set. The control is visible when boosting is enabled or the item
            // is cuisine, and it is usable only when CanBoost allows.
            if (m_holdBoostBtn)
            {
                m_holdBoostBtn.Interactable = ProductionDataProvider.CanBoost(Data.Item1);
                m_holdBoostBtn.gameObject.SetActive(MonoSingleton<UIManager>.Instance.IsBoostEnabled() || itemConfig.ItemType == ItemType.Cuisine);
            }
            else if(m_boostButton)
            {
                m_boostButton.Interactable = ProductionDataProvider.CanBoost(Data.Item1);
                m_boostButton.gameObject.SetActive(MonoSingleton<UIManager>.Instance.IsBoostEnabled() || itemConfig.ItemType == ItemType.Cuisine);
            }
        }

        protected override void OnDataRelease((ProductionDataPack, Entity) data)
        {
            // Clears both custom states so that the row does not keep them after its data is
            // released.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.HasProduction, false, true);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.CraftingEquipment, false, true);
        }

        /// <summary>
        /// OnMonoDisable removes these handlers using the same hold-versus-plain branch order, so
        /// the same button that was subscribed here is the one unsubscribed there.
        /// </summary>
        protected override void OnMonoEnable()
        {
            if(m_boostButtonDispatcher)
            {
                // Highlight events from the boost button arrive in ReceiveEvent, which turns them
                // into boost previews.
                m_boostButtonDispatcher.Register(this, (UIEventMask)UIEvent.Highlight);
            }
            if (m_holdBoostBtn)
            {
                m_holdBoostBtn.OnActivated.AddListener(OnBoostButtonClicked);
            }
            else if(m_boostButton)
            {
                m_boostButton.OnClick.AddListener(OnBoostButtonClicked);
            }
            m_elementButton.OnClick.AddListener(OnElementButtonMouseClicked);

            EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnPlayerStaminaChanged);
            m_numberInput.OnNumberConfirm += OnNumberConfirm;
        }

        protected override void OnMonoDisable()
        {
            if(m_boostButtonDispatcher)
            {
                m_boostButtonDispatcher.Release(this);
            }
            if (m_holdBoostBtn)
            {
                m_holdBoostBtn.OnActivated.RemoveListener(OnBoostButtonClicked);
            }
            else if(m_boostButton)
            {
                m_boostButton.OnClick.RemoveListener(OnBoostButtonClicked);
            }
            m_elementButton.OnClick.RemoveListener(OnElementButtonMouseClicked);

            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnPlayerStaminaChanged);
            m_numberInput.OnNumberConfirm -= OnNumberConfirm;
        }

        private void OnBoostButtonClicked()
        {
            OnBoostClicked?.Invoke(this);
        }

        /// <summary>
        /// A click on the row itself is reported as a cancel request.
        /// </summary>
        private void OnElementButtonMouseClicked()
        {
            OnProductionCanceledClicked?.Invoke(this);
        }

        /// <summary>
        /// Only recomputes whether boosting is possible. It is skipped for empty or invalid data.
        /// </summary>
        private void OnPlayerStaminaChanged(ActionPointEvent.EventData eventData)
        {
            if (!IsEmpty && Data.Item1.IsValidData)
            {
                if (m_holdBoostBtn)
                {
                    m_holdBoostBtn.Interactable = ProductionDataProvider.CanBoost(Data.Item1);
                }
                else if(m_boostButton)
                {
                    m_boostButton.Interactable = ProductionDataProvider.CanBoost(Data.Item1);
                }
            }
        }

        /// <summary>
        /// The confirmed amount is cast to uint and sent along with the row. Applying the change is
        /// left to the subscriber.
        /// </summary>
        private void OnNumberConfirm(int nextValue)
        {
            var updatedData = Data.Item1;
            updatedData.ProduceAmount = (uint)nextValue;
            OnProductionUpdateClicked?.Invoke(this, updatedData);
        }

        /// <summary>
        /// Returns 0 when nothing is queued. For disassembly, the warehouse is checked against the
        /// config's result items instead of its required items.
        /// </summary>
        private int GetMaxAvailableCraftAmount()
        {
            if (Data.Item1.QueuedProductionConfig != null)
            {
                int remainedSlot = Data.Item1.QueuedProductionConfig.FirstResultItem.Config.ItemType == ItemType.Equipment
                    ? ProductionHelper.EQUIPMENT_CRAFT_LIMIT : ProductionHelper.ITEM_CRAFT_LIMIT;
                int maxAmount;

                if (ProductionHelper.GetRecycleType(Data.Item1.ProductionEntity) is RecycleType.Disassemble)
                {
                    maxAmount =  ProductionHelper.GetMaxAvailableCraftAmount(InventorySystem.Instance.GetStorage(StorageType.Warehouse), Data.Item1.QueuedProductionConfig.ResultItems);
                }
                else
                {
                    maxAmount = ProductionHelper.GetMaxAvailableCraftAmount(InventorySystem.Instance.GetStorage(StorageType.Warehouse), Data.Item1.QueuedProductionConfig.RequiredItems);
                }

                // The cap is the per-type limit or what the warehouse supplies plus the row's
                // current amount, whichever is smaller. For example, a limit of 10, a warehouse
                // allowing 4 more and 3 already set gives min(10, 7) = 7.
                return Mathf.Min(remainedSlot, maxAmount + (int)Data.Item1.ProduceAmount);
            }

            return 0;
        }

        private void SetupTooltip(GameObject tooltipObject)
        {
            tooltipObject.ISetup(Data.Item1);
        }

        /// <summary>
        /// Only highlight events are handled. When boosting is possible, the highlight's on or off
        /// state is passed on as a boost preview.
        /// </summary>
        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            if (evtData.Is(UIEvent.Highlight))
            {
                if (Data.Item1.IsValidData && ProductionDataProvider.CanBoost(Data.Item1))
                {
                    OnBoostPreview?.Invoke(this, evtData.Enable);
                }
            }
        }

        public delegate void ProductionUpdateClicked(ManualCraftListElementUI elemtnUI, ProductionDataPack updatedData);
    }
}

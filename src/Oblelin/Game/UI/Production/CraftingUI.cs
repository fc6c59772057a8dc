/*
 * Modal crafting window for a processing building. Setup hands one ProductionDataProvider to the
 * point info panel, the building view dispatcher, the manual tab and the recipe selector, so it
 * must run before the window is shown. Showing wires up the close button and recipe selection.
 * Hiding unwires them, hides tooltips, unbinds the manual tab and destroys the provider, so Setup
 * has to be called again before the next show. Choosing a recipe queues one unit, taken from and
 * delivered to the warehouse.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class CraftingUI : UIModalWindow
    {
        [SerializeField]
        private EntityViewDispatcher m_buildingViewDispatcher;
        [SerializeField]
        private ProductionPointInfoUI m_productionPointInfoUI;
        [SerializeField]
        private OblelinButton m_closeButton;

        [SerializeField, Header("manual production list")]
        private ManualCraftModuleUI m_manualTab;

        [SerializeField, Header("production recipe list")]
        private ProductionSelectUI m_productionSelector;

        [SerializeField]
        private LocalizedString m_queueFullErrorMessage;

        /// <summary>
        /// Owned by this window from Setup until hide, when it is destroyed and set to null.
        /// </summary>
        private ProductionDataProvider m_productionDataProvider;

        public void Setup(ProductionDataProvider productionDataProvider)
        {
            m_productionDataProvider = productionDataProvider;
            m_productionPointInfoUI.Setup(m_productionDataProvider.PointDataProvider);
            m_buildingViewDispatcher.Setup(m_productionDataProvider.ParentBuildingEntity);
            m_manualTab.Setup(m_productionDataProvider);
            m_productionSelector.Setup(m_productionDataProvider, m_productionDataProvider.ParentBuildingEntity);
        }

        protected override void OnShown()
        {
            base.OnShown();

            // Announces on the global event bus that the processing plant UI has opened, once
            // showing has finished.
            EventBus.Dispatch(UIEvents.OPEN_PROCESSINGPLANT);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();

            m_closeButton.OnClick.AddListener(RemoveWinodw);
            m_productionSelector.OnProductionConfigSelected += OnProductionConfigSelected;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();

            m_productionSelector.OnProductionConfigSelected -= OnProductionConfigSelected;
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);

            UITooltipManager.Hide(this);

            // The null check keeps a repeated hide, or a hide with no earlier Setup, from
            // unbinding and destroying twice.
            if (m_productionDataProvider  != null)
            {
                m_manualTab.UnBindProvider();
                m_productionDataProvider.Destroy();
            }
            m_productionDataProvider = null;
        }

        /// <summary>
        /// Handles a recipe click for exactly one unit. Missing ingredients return silently with no
        /// message. Any refusal from CanAddProduction shows the queue-full message next to the
        /// cursor instead of adding.
        /// </summary>
        private void OnProductionConfigSelected(ProductionConfig productionConfig)
        {
            if (!m_productionDataProvider.HasRequiredItems(productionConfig, 1, StorageType.Warehouse))
            {
                return;
            }

            if (m_productionDataProvider.CanAddProduction(productionConfig, 1, StorageType.Warehouse, StorageType.Warehouse))
            {
                m_productionDataProvider.AddProduction(productionConfig, StorageType.Warehouse, StorageType.Warehouse);
            }
            else
            {
                UITooltipManager.ShowCursorMessage<UIWidget>(
                    SingletonScriptableObject<GlobalUIConfig>.Instance.ErrorCursorTooltip,
                    m_queueFullErrorMessage
                );
            }
        }
    }
}

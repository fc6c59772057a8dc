/*
 * Drives the cloning facility's modal window: a header with the charge item and its current and
 * maximum charges, plus two tabbed panels for recharging and re-specing. `Setup` must run first.
 * It resolves the player entity, the facility system and the config, sets up both panels, fills
 * the header and then builds the tab selection. `OnShown` and `BeforeHidden` add and remove the
 * close-button listener and the event listeners in matching pairs. Charge-change and
 * attribute-change events both lead to `ShowInfo`, which repaints the header and forwards the
 * entity to both panels. Picking a tab shows only that tab's panel and refreshes it.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Production;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game.General.Scripts.Building.CloningFacility;

namespace Oblelin.Game.UI
{
    public class CloningMainUI : UIModalWindow
    {
        [SerializeField] OblelinButton m_closeButton;
        
        [Header("Tab Pages")]
        [SerializeField] OblelinSelectionGroup m_tabSelectionGroup;
        /// <summary>
        /// Indexed by the integer value of `Tab`, so the entry order must follow the enum. Index 0
        /// belongs to Cloning and index 1 to Respec. Both `OnTabSelected` and the label override
        /// depend on this.
        /// </summary>
        [SerializeField, EnumArray(typeof(Tab))] TabData[] m_tabDatas;
        
        /// <summary>
        /// Covers every `Tab` value. It decides which panel is visible and feeds the tab buttons
        /// their labels.
        /// </summary>
        SelectionList<Tab> m_tabSelection = new SelectionList<Tab>(EnumTraits<Tab>.Values);
        
        [SerializeField] CloningRechargingPanelUI m_cloningRechargingPanelUI;
        [SerializeField] CloningReSpecPanelUI m_cloningReSpecPanelUI;

        [SerializeField] Image m_chargeItemIcon;
        [SerializeField] TextMeshProUGUI m_chargeItemName;
        [SerializeField] TextMeshProUGUI m_chargeItemCountCurrent;
        [SerializeField] TextMeshProUGUI m_chargeItemCountMax;

        /// <summary>
        /// These four fields are filled only by `Setup`. `ShowInfo(Entity)` and `OnTabSelected`
        /// dereference them, so `Setup` has to run before either one.
        /// </summary>
        Entity m_playerEntity;
        EntityManager m_entityManager;
        CloningFacilitySystem m_cloningFacilitySystem;
        CloningFacilityConfig m_cloningFacilityConfig;


        public void Setup(Entity buildingEntity)
        {
            m_entityManager = ECS.EntityManager;
            
            var playerConfig = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig;
            m_playerEntity = ECS.GetSingletonByConfig(playerConfig);

            m_cloningFacilitySystem = ECS.GetExistingSystem<CloningFacilitySystem>();
            m_cloningFacilityConfig = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig;
            
            // Both panels are set up before `ShowInfo`, because `ShowInfo` forwards to each panel.
            // The re-spec panel's `ShowInfo` reads the level data that its own `Setup` caches.
            m_cloningRechargingPanelUI.Setup(m_playerEntity, m_cloningFacilitySystem);
            m_cloningReSpecPanelUI.Setup(m_playerEntity, m_cloningFacilitySystem);
            ShowInfo(m_playerEntity);

            // The select callback is registered before `SelectFirst`, so the first selection
            // already runs `OnTabSelected`. That shows the Cloning panel and hides the other one.
            m_tabSelection.SetOnSelect(OnTabSelected);
            m_tabSelection.SelectFirst(true);
            // The label override is registered before the selection group is set up with this
            // list. Each tab button gets the `Label` stored at that tab's index in `m_tabDatas`.
            m_tabSelection.SetSetupOverride((label, tab) =>
            {
                label.ISetup(m_tabDatas[(int) tab].Label);
            });
            m_tabSelectionGroup.Setup(m_tabSelection);
        }

        /// <summary>
        /// This parameterless overload is the `ATTRIBUTES_MODIFIED` callback. It reads the player
        /// entity from `GameData` on each call instead of using the cached `m_playerEntity`.
        /// </summary>
        void ShowInfo()
        {
            var entity = Singleton<GameData>.Instance.PlayerEntity;
            ShowInfo(entity);
        }

        void ShowInfo(Entity entity)
        {
            m_chargeItemIcon.sprite = m_cloningFacilityConfig.ChargeItemIcon;
            m_chargeItemName.text = m_cloningFacilityConfig.ChargeItemName;
            // The counts come straight from the system on every call, so the header always shows
            // the latest charges.
            m_chargeItemCountCurrent.text = $"{m_cloningFacilitySystem.GetCurrentCloningCharges()}";
            m_chargeItemCountMax.text = $"{m_cloningFacilitySystem.GetMaxCloningCharges()}";
            
            // Both panels are refreshed whichever tab is visible, so switching tabs never shows
            // stale numbers.
            m_cloningRechargingPanelUI.ShowInfo(entity);
            m_cloningReSpecPanelUI.ShowInfo(entity);
        }

        void OnTabSelected(Tab tab, bool instant)
        {
            // Only the panel whose index equals the tab's value is made visible. For example,
            // Respec (1) hides index 0 and shows index 1.
            for (int i = 0; i < m_tabDatas.Length; i++)
            {
                m_tabDatas[i].Panel.SetVisibility(i == (int) tab, false);
            }

            // After the visibility change, the newly shown panel is refreshed with the cached
            // player entity.
            switch (tab)
            {
                case Tab.Cloning:
                    m_cloningRechargingPanelUI.ShowInfo(m_playerEntity);
                    break;
                
                case Tab.Respec:
                    m_cloningReSpecPanelUI.ShowInfo(m_playerEntity);
                    break;
            }
        }

        /// <summary>
        /// Each listener added here is removed in `BeforeHidden` using the same delegate. The
        /// player context entity is looked up again from `GameData` at that point.
        /// </summary>
        protected override void OnShown()
        {
            m_closeButton.OnClick.AddListener(RemoveWinodw);
            
            var entity = Singleton<GameData>.Instance.PlayerEntity;
            // The charge event carries an `Entity` and reaches `ShowInfo(Entity)`. The attribute
            // event is scoped to the player entity and reaches the parameterless overload.
            EventBus.AddListener<Entity>(ProductionEvents.CLONING_CHARGE_CHANGED, ShowInfo);
            EventBus.WithContext(entity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, ShowInfo);
        }

        protected override void BeforeHidden()
        {
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
            
            var entity = Singleton<GameData>.Instance.PlayerEntity;
            EventBus.RemoveListener<Entity>(ProductionEvents.CLONING_CHARGE_CHANGED, ShowInfo);
            EventBus.WithContext(entity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, ShowInfo);
        }

        /// <summary>
        /// The values double as indices into `m_tabDatas`.
        /// </summary>
        enum Tab
        {
            Cloning, Respec, 
        }

        /// <summary>
        /// Serialized per-tab pair holding the button label and the panel widget that
        /// `OnTabSelected` toggles.
        /// </summary>
        [System.Serializable]
        struct TabData
        {
            public LocalizedString Label;
            public UIWidget Panel;
        }
    }
}

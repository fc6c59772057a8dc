/*
 * Drives the player's character screen. On open it finds the player entity from the game
 * configuration, fills the portrait, status, mastery, attribute and loadout views, and subscribes
 * to change events so that each view is redrawn when its data changes. Each change handler
 * refreshes the shared status panel before its own view. Closing removes the same listeners, which
 * relies on m_playerEntity still holding the entity they were added with. The promotion view is
 * filled separately, on enable and after each completed promotion, and the navigation areas switch
 * the open overview menu to another tab.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.Promotion;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Character screen.
    /// Show the player's progress:
    /// - their attributes
    /// - their equipped items and skills ...
    /// </summary>
    public class OverviewEntranceUI : UIScreen
    {
        [SerializeField] 
        private Image m_playerPortraitIcon;
        
        [Header("CommonStatus")]
        [SerializeField] 
        private OverviewCommonStatusPanelUI m_overviewCommonStatusPanel;
        
        [SerializeField] 
        private CharacterMasteriesView m_masteriesView;
        
        [SerializeField] 
        [Header("Promotion")] 
        private PromotionInfoView promotionInfoView;

        [Header("Attributes")]
        [SerializeField]
        private CharacterAttributesView m_characterAttributesView;
        
        [SerializeField]
        [Header("Loadout")]
        private LoadoutSlotsGroup m_loadoutSlotsGroup;

        [Header("Navigation")]
        [SerializeField]
        private OblelinButton m_masteryNavigationArea;
        
        [SerializeField] 
        private OblelinButton m_attributeNavigationArea;
        
        [SerializeField]
        private OblelinButton m_loadoutNavigationArea;
        
        private CharacterEntityConfig m_playerConfig;
        private Entity m_playerEntity;
        
        /// <summary>
        /// Promotion data does not depend on the player entity, so it is filled on enable instead
        /// of in Setup.
        /// </summary>
        private void OnEnable()
        {
            SetupPromotionView();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            Setup();
            EventBus.Dispatch(UIEvents.OPEN_OVERVIEW_SCREEN);
        }

        protected override void OnClose()
        {
            base.OnClose();
            UnsubscribeEvents();
        }


        public void Setup()
        {
            m_playerConfig = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig;
            // The player is the singleton entity made from the player config, and this same entity
            // is the context for every per-character listener added later.
            m_playerEntity = ECS.GetSingletonByConfig(m_playerConfig);
            // Set on every open so the portrait shows whatever state the image was left in.
            m_playerPortraitIcon.enabled = true;
            m_playerPortraitIcon.sprite = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(m_playerEntity);
            // The status panel is refreshed here and again inside each of the three calls below,
            // so it is set four times per open.
            OnCommonStatusChanged();
            OnMasteryChanged();
            OnAttributeChanged();
            OnLoadoutChanged();

            // listen for changes
            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            // Promotion completion is a global event with no entity context, unlike the character
            // and equipment events below.
            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.WithContext(m_playerEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnAttributeChanged);
            EventBus.WithContext(m_playerEntity).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnLoadoutChanged);
            // Equipping, unequipping and skill changes all redraw the whole loadout group.
            EventBus.WithContext(m_playerEntity).AddListener(EquipmentEvents.ITEM_EQUIPPED, OnLoadoutChanged);
            EventBus.WithContext(m_playerEntity).AddListener(EquipmentEvents.ITEM_UNEQUIPPED, OnLoadoutChanged);

            // navigation buttons
            m_masteryNavigationArea.OnClick.AddListener(OnClickMastery);
            m_attributeNavigationArea.OnClick.AddListener(OnClickAttribute);
            m_loadoutNavigationArea.OnClick.AddListener(OnClickLoadout);
        }

        private void UnsubscribeEvents()
        {
            // Removal mirrors SubscribeEvents one for one, so each open adds and each close
            // removes the same set of listeners.
            m_masteryNavigationArea.OnClick.RemoveListener(OnClickMastery);
            m_attributeNavigationArea.OnClick.RemoveListener(OnClickAttribute);
            m_loadoutNavigationArea.OnClick.RemoveListener(OnClickLoadout);
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.WithContext(m_playerEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnAttributeChanged);
            EventBus.WithContext(m_playerEntity).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnLoadoutChanged);
            EventBus.WithContext(m_playerEntity).RemoveListener(EquipmentEvents.ITEM_EQUIPPED, OnLoadoutChanged);
            EventBus.WithContext(m_playerEntity).RemoveListener(EquipmentEvents.ITEM_UNEQUIPPED, OnLoadoutChanged);
        }

        private void OnClickAttribute()
        {
            // The handler acts only when the overview menu is open; otherwise the click does
            // nothing.
            if (MonoSingleton<UIManager>.Instance.IsOpen<OverviewMenuUI>(out OverviewMenuUI openedUI))
            {
                // The attribute area leads to the skill tree tab.
                openedUI.OpenCharacterScreen(OverviewMainUI.TabIndex.SkillTree);
            }
        }

        private void OnClickMastery()
        {
            if (MonoSingleton<UIManager>.Instance.IsOpen<OverviewMenuUI>(out OverviewMenuUI openedUI))
            {
                // The mastery area leads to the overview tab.
                openedUI.OpenCharacterScreen(OverviewMainUI.TabIndex.Overview);
            }
        }

        private void OnClickLoadout()
        {
            if (MonoSingleton<UIManager>.Instance.IsOpen<OverviewMenuUI>(out OverviewMenuUI openedUI))
            {
                openedUI.OpenCharacterScreen(OverviewMainUI.TabIndex.Loadout);
            }
        }

        private void OnMasteryChanged()
        {
            OnCommonStatusChanged();
            m_masteriesView.Setup(m_playerEntity);
        }

        private void OnCommonStatusChanged()
        {
            m_overviewCommonStatusPanel.Setup(m_playerEntity);
        }

        private void OnAttributeChanged()
        {
            OnCommonStatusChanged();
            m_characterAttributesView.Setup(m_playerEntity);
        }

        private void OnLoadoutChanged()
        {
            OnCommonStatusChanged();
            m_loadoutSlotsGroup.Setup(m_playerEntity);
        }

        private void SetupPromotionView()
        {
            // A tracked promotion takes precedence; only when none is tracked does the view show
            // the current promotion level data, which may itself be null.
            PromotionData dataToUpdate = Singleton<PromotionManager>.Instance.TrackingPromotion;
            if (dataToUpdate == null)
            {
                dataToUpdate = Singleton<PromotionManager>.Instance.CurentPromotionLevelData;
            }
            promotionInfoView.Setup(dataToUpdate);
        }
        
        /// <summary>
        /// The completed data is ignored, and the view is rebuilt from the manager's current state.
        /// </summary>
        private void OnPromotionCompleted(PromotionData completedPromotionData)
        {
            SetupPromotionView();
        }
    }
}

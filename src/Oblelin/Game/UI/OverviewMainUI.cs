/*
 * Drives the character overview screen: the character list calls OnCharacterSelected, which moves
 * the per-character event listeners to the new entity, refreshes the status panel, rebuilds the
 * three-tab selection and points the shared preview camera at the chosen entity. A tab change
 * writes the tab into the dispatcher state, refreshes the matching panel and recomputes the
 * preview camera state from the tab plus the IsPlayer flag. OnEnable creates a screen-sized render
 * texture and resolves the player entity, which Setup falls back to when the given entity does not
 * exist. Equipment, attribute, skill and employee-fired events refresh the panels for whichever
 * character the listeners are currently bound to.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using I2.Loc;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;
using Events = Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    public class OverviewMainUI : UIScreen, IUICustomEventProvider, IUIEnumEventProvider<OverviewMainUI.TabIndex>
    {
        /// <summary>
        /// Member names are part of data: SetupTab gives each tab's GameObject the name as text,
        /// and GetTabLocalization builds the localization term from it, so renaming a member
        /// changes both.
        /// </summary>
        public enum TabIndex
        {
            Overview,
            Loadout,
            SkillTree
        }

        public enum OverviewState
        {
            /// <summary>
            /// The raw bit values matter: OnCharacterSelected dispatches 1 &lt;&lt; 20 and
            /// triggers 1 &lt;&lt; 28 and 1 &lt;&lt; 29 as literals, so changing a value here
            /// without changing those call sites breaks the link between them.
            /// </summary>
            IsPlayer = 1 << 20,
            SwitchCharacterTrigger = 1 << 28,
            SwitchGearTrigger = 1 << 29,
        }

        #region Serialized Fields
        [SerializeField]
        RawImage m_characterRender;

        /// <summary>
        /// Owned by this screen: created in OnEnable, handed to the preview controller and the
        /// RawImage, and destroyed in OnDisable.
        /// </summary>
        RenderTexture m_characterRenderTexture;

        [SerializeField]
        OblelinButton m_backButton;

        [SerializeField]
        OblelinSelectionGroup m_tabGroup;

        [SerializeField]
        CharacterListView m_characterListView;

        [Header("CommonStatus")]
        [SerializeField]
        OverviewCommonStatusPanelUI m_overviewCommonStatusPanel;

        [SerializeField]
        [Header("Mastery")]
        OverviewBasicInfoPanelUI m_overviewBasicInfoPanelUI;

        [Header("Equipment")]
        [SerializeField]
        CharacterEquipmentSelectionUI m_characterEquipmentSelectionUI;

        [SerializeField]
        [Header("SkillTree")]
        SkillTreePanel m_skillTreePanel;

        #endregion Serialized Fields
        #region Runtime Data
        /// <summary>
        /// Replaced with a fresh list on every character selection, so its Selected value always
        /// belongs to the latest selection.
        /// </summary>
        SelectionList<TabIndex> m_tabSelection = new ();

        Entity m_selectedCharacterEntity;
        Entity m_playerEntity;

        /// <summary>
        /// Updated by OnTabSelected, so picking another character in the list reopens on the tab
        /// the user was last on.
        /// </summary>
        TabIndex m_defaultSelectedTab = TabIndex.Overview;

        #endregion Runtime Data

        public Type AdditionalEvents { get; } = typeof(OverviewState);

        public void Setup(Entity entity, TabIndex defaultTabIndex = TabIndex.Overview)
        {
            // Falls back to m_playerEntity, which OnEnable resolves, so an invalid or destroyed
            // entity shows the player instead.
            m_selectedCharacterEntity = ECS.Exists(entity) ? entity : m_playerEntity;
            m_defaultSelectedTab      = defaultTabIndex;

            // The Temp array is disposed when the method returns, so the list view must not keep
            // the NativeArray itself beyond this call.
            using var owningEmployees = VisitorHelper.Employees.ToEntityArray(Unity.Collections.Allocator.Temp);
            m_characterListView.Setup(m_playerEntity, owningEmployees, OnCharacterSelected, m_selectedCharacterEntity);
        }

        void OnEmployeeFired(Entity employee)
        {
            // After a firing, the selection resets to VisitorHelper.Manager and the list is
            // rebuilt from the current employee set.
            m_selectedCharacterEntity = VisitorHelper.Manager;
            using var owningEmployees = VisitorHelper.Employees.ToEntityArray(Unity.Collections.Allocator.Temp);
            m_characterListView.Setup(m_playerEntity, owningEmployees, OnCharacterSelected, m_selectedCharacterEntity);
        }

        public void OnCharacterSelected(Entity entity)
        {
            // Removal must come before the field changes: the context-scoped removals use
            // m_selectedCharacterEntity, so swapping the order would detach from the new entity
            // and leave the old one's listeners attached.
            UnsubscribeEvents();
            m_selectedCharacterEntity = entity;
            SubscribeEvents();

            m_overviewCommonStatusPanel.Setup(entity);

            var isPlayer = ECS.Has<PlayerCharacterComponent>(entity);
            // Raises the IsPlayer bit with the component check as its value; UpdateCameraState
            // reads it back from the dispatcher state.
            m_dispatcher.Dispatch(1 << 20,
                isPlayer);

            m_tabSelection = new SelectionList<TabIndex>(EnumTraits<TabIndex>.Values,
                OnTabSelected,
                false);

            m_tabSelection.SetSetupOverride(SetupTab);
            // Reselects the remembered tab instantly before the tab group is bound to the new
            // list.
            m_tabSelection.Select(m_defaultSelectedTab, true);
            m_tabGroup.Setup(m_tabSelection);

            if (CharacterPreviewController.Instance != null && ECS.Exists(m_selectedCharacterEntity))
            {
                CharacterPreviewController.Instance.SetCharacter(m_selectedCharacterEntity);
                // Raises SwitchCharacterTrigger, only when the preview actually received the new
                // character.
                m_dispatcher.Trigger(1 << 28);
            }
        }

        void UpdateCameraState()
        {
            if (CharacterPreviewController.Instance == null || !ECS.Exists(m_selectedCharacterEntity))
            {
                return;
            }

            // The player flag and the tab's camera flag are OR-ed together; for example, the
            // player on Loadout gives IsPlayer | Loadout, another character on SkillTree gives
            // None | Skill.
            var state = m_dispatcher.State.IsActive(OverviewState.IsPlayer)
                ? CharacterPreviewController.State.IsPlayer
                : CharacterPreviewController.State.None;
            switch (m_tabSelection.Selected)
            {
                case TabIndex.Overview:
                    CharacterPreviewController.Instance.SetState(state | CharacterPreviewController.State.Overview);
                    break;

                case TabIndex.Loadout:
                    CharacterPreviewController.Instance.SetState(state | CharacterPreviewController.State.Loadout);
                    break;

                case TabIndex.SkillTree:
                    CharacterPreviewController.Instance.SetState(state | CharacterPreviewController.State.Skill);
                    break;
            }
        }

        void OnEnable()
        {
            // Sized to the screen at enable time, with a 32-bit depth buffer and mipmaps; a later
            // resolution change keeps this size until the next enable.
            m_characterRenderTexture = new RenderTexture(Screen.width, Screen.height, 32) { useMipMap = true };
            m_characterRender.texture = m_characterRenderTexture;

            // Unlike the event handlers, these calls do not check for null, so the preview
            // controller must already exist when the screen is enabled.
            CharacterPreviewController.Instance.SetActive(this, true, true);
            CharacterPreviewController.Instance.SetTargetTexture(m_characterRenderTexture);
            CharacterPreviewController.Instance.SetCharacterAnimation(true);
            CharacterPreviewController.Instance.EnableFaceCamera(false);

            m_backButton.OnClick.AddListener(OnBackButtonClicked);

            // Resolves the player entity from the game configuration's player config on every
            // enable.
            var playerEntityConfig = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig;
            m_playerEntity = ECS.GetSingletonByConfig(playerEntityConfig);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            Events.EventBus.Dispatch(UIEvents.OPEN_CHARACTER_SCREEN);
        }

        void OnDisable()
        {
            // Runs while m_selectedCharacterEntity still names the subscribed character, so the
            // context-scoped removals match the earlier additions.
            UnsubscribeEvents();
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
            CharacterPreviewController.Instance.SetActive(this, false, true);
            CharacterPreviewController.Instance?.SetTargetTexture(null);
            // The preview target is cleared first so the controller no longer renders into the
            // texture being destroyed.
            Destroy(m_characterRenderTexture);
        }

        void OnBackButtonClicked()
        {
            // Only cancels when this screen is topmost, so a click does nothing while another
            // screen is stacked above it.
            if (UIManager.Instance.CurrentScreen == this)
            {
                OnCancel();
            }
        }

        void OnAttributeChanged()
        {
            m_overviewCommonStatusPanel.Setup(m_selectedCharacterEntity);
        }

        /// <summary>
        /// SKILL_LEARNED is subscribed without an entity context, so any entity's skill learning
        /// refreshes the panel of the selected character; the payload is ignored.
        /// </summary>
        void OnPlayerSkillLearned((Entity, SkillNodeConfig) obj)
        {
            m_overviewCommonStatusPanel.Setup(m_selectedCharacterEntity);
        }

        /// <summary>
        /// Rebuilds the preview model, raises SwitchGearTrigger and reselects the last equipment
        /// slot, only when the preview exists and the character is still alive; the status panel is
        /// refreshed in any case.
        /// </summary>
        void OnItemEquipped((Entity entity, ItemStackInstance evt) obj)
        {
            m_overviewCommonStatusPanel.Setup(m_selectedCharacterEntity);

            if (CharacterPreviewController.Instance != null && ECS.Exists(m_selectedCharacterEntity))
            {
                CharacterPreviewController.Instance.SetCharacter(m_selectedCharacterEntity);
                m_dispatcher.Trigger(1 << 29);
                m_characterEquipmentSelectionUI.SetupAndSelectLastEquipmentSlot(m_selectedCharacterEntity);
            }
        }

        /// <summary>
        /// Same refresh path as OnItemEquipped, triggered by removal instead of addition.
        /// </summary>
        void OnItemUnequipped((Entity entity, EquipmentSlot evt) e)
        {
            m_overviewCommonStatusPanel.Setup(m_selectedCharacterEntity);

            if (CharacterPreviewController.Instance != null && ECS.Exists(m_selectedCharacterEntity))
            {
                CharacterPreviewController.Instance.SetCharacter(m_selectedCharacterEntity);
                m_dispatcher.Trigger(1 << 29);
                m_characterEquipmentSelectionUI.SetupAndSelectLastEquipmentSlot(m_selectedCharacterEntity);
            }
        }

        void OnActiveSkillChanged()
        {
            m_characterEquipmentSelectionUI.SetupAndSelectLastSkillSlot(m_selectedCharacterEntity);
        }

        void OnTabSelected(TabIndex tab, bool instant)
        {
            // Stores the tab as dispatcher state, which this class allows by implementing
            // IUIEnumEventProvider<TabIndex>.
            m_dispatcher.SetState(tab, instant);
            m_defaultSelectedTab = tab;
            // Keeps the menu's remembered tab in step, because OverviewMenuUI.OpenCharacterScreen
            // compares against it to decide between switching tabs and closing.
            if (UIManager.Instance.IsOpen<OverviewMenuUI>(out var menu))
            {
                menu.SetCharacterPanelIndex(tab);
            }

            switch (tab)
            {
                case TabIndex.Overview:
                    SetupBasicInfo();
                    break;

                case TabIndex.Loadout:
                    m_characterEquipmentSelectionUI.SetupAndSelectFirst(m_selectedCharacterEntity);
                    break;
                case TabIndex.SkillTree:
                    m_skillTreePanel.Setup(m_selectedCharacterEntity);
                    m_skillTreePanel.Show();
                    break;
            }

            // Runs after the panel setup so the camera state reflects the tab just selected.
            UpdateCameraState();
        }

        void SetupBasicInfo()
        {
            m_overviewBasicInfoPanelUI.Setup(m_selectedCharacterEntity);
        }

        /// <summary>
        /// Used as the list's setup override: the tab's GameObject receives the tab name and the
        /// component receives its localized label.
        /// </summary>
        void SetupTab(Component tabComponent, TabIndex tab)
        {
            tabComponent.gameObject.ISetup(tab.ToString());
            tabComponent.ISetup(GetTabLocalization(tab));
        }

        /// <summary>
        /// Relies on an implicit conversion from string; for example, SkillTree gives the term
        /// UI/ui_character_desc_tabSkillTree.
        /// </summary>
        LocalizedString GetTabLocalization(TabIndex tab)
        {
            return string.Format("UI/ui_character_desc_tab{0}", tab);
        }

        void SubscribeEvents()
        {
            // This listener is global; every other listener here is bound to the selected entity
            // via WithContext.
            Events.EventBus.AddListener<(Entity, SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED,
                OnPlayerSkillLearned);
            Events.EventBus.WithContext(m_selectedCharacterEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED,
                OnAttributeChanged);
            Events.EventBus.WithContext(m_selectedCharacterEntity).AddListener<(Entity, ItemStackInstance)>(
                EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
            Events.EventBus.WithContext(m_selectedCharacterEntity).AddListener<(Entity, EquipmentSlot)>(
                EquipmentEvents.ITEM_UNEQUIPPED, OnItemUnequipped);
            Events.EventBus.WithContext(m_selectedCharacterEntity).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED,
                OnActiveSkillChanged);
            
            Events.EventBus.WithContext(m_selectedCharacterEntity).AddListener<Entity>(VisitorEvents.EMPLOYEE_FIRED,  OnEmployeeFired);
        }

        /// <summary>
        /// Must mirror SubscribeEvents call for call, including the global SKILL_LEARNED listener,
        /// or handlers stay attached.
        /// </summary>
        void UnsubscribeEvents()
        {
            Events.EventBus.RemoveListener<(Entity, SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED,
                OnPlayerSkillLearned);
            Events.EventBus.WithContext(m_selectedCharacterEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED,
                OnAttributeChanged);
            Events.EventBus.WithContext(m_selectedCharacterEntity).RemoveListener<(Entity, ItemStackInstance)>(
                EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
            Events.EventBus.WithContext(m_selectedCharacterEntity).RemoveListener<(Entity, EquipmentSlot)>(
                EquipmentEvents.ITEM_UNEQUIPPED, OnItemUnequipped);
            Events.EventBus.WithContext(m_selectedCharacterEntity).RemoveListener(
                CharacterEvents.ACTIVE_SKILLS_CHANGED,
                OnActiveSkillChanged);
            
            Events.EventBus.WithContext(m_selectedCharacterEntity).RemoveListener<Entity>(VisitorEvents.EMPLOYEE_FIRED,  OnEmployeeFired);
        }
    }
}

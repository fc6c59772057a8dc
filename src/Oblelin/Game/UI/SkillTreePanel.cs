/*
 * Runs the skill tree screen for one character entity. Setting the data subscribes to character
 * events, input actions and button clicks, sets up the skill view and the AP slider, and builds a
 * fresh selection over all attributes. Releasing the data removes the same subscriptions. The
 * focus flag switches between the attribute tabs and the skill list and is dispatched as
 * `UIState.FocusOnSkill`; non-player characters are held on the skill list. Temporary AP changes
 * drive a preview of the points left and the `APChanging` state. Left/right input cycles the
 * attribute tabs with wrap-around.
 */
using System;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Game.Character.Scripts.Level;
using Oblelin.Game.Character;
using Oblelin.Game.Input;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.SkillTree;

using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class SkillTreePanel : DataWidget<Entity>, IUICustomEventProvider
    {
        /// <summary>
        /// Each flag is dispatched as its own boolean state through `m_dispatcher`, and
        /// `AdditionalEvents` reports this type.
        /// </summary>
        [Flags]
        enum UIState
        {
            APChanging = 1 << 20,
            FocusOnSkill = 1 << 21,
            IsPlayer = 1 << 22,
        }
        
        [SerializeField] EntityViewDispatcher m_entityViewDispatcher;
        [SerializeField] TextTarget m_APValueAfter, m_switchKey;
        [SerializeField] OblelinSelectionGroup m_skillAttributeGroup;
        [SerializeField] SkillTreeAttributeSkillView m_skillTreeAttributeSkillView;
        [SerializeField] SkillTreeAPSlider m_skillTreeAPSlider;
        [SerializeField] OblelinButton m_switchFocusButton;
        [SerializeField] OblelinButton[] m_focusOnSkillButtons;
        /// <summary>
        /// Replaced with a new list every time `OnDataSet` runs. This initial instance is only a
        /// placeholder until then.
        /// </summary>
        SelectionList<CharacterAttribute> m_tabSelection = new SelectionList<CharacterAttribute>();

        /// <summary>
        /// False means the attribute tabs have focus and true means the skill list has focus.
        /// `RefreshFocus` forces true for non-players.
        /// </summary>
        bool m_focusOnSkill = false;
        bool m_isPlayer;

        public Type AdditionalEvents => typeof(UIState);
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Every subscription here has a matching removal in `OnDataRelease` with the same
        /// delegate. `ATTRIBUTES_MODIFIED` is scoped to this entity, so only its own changes
        /// refresh the view.
        /// </summary>
        protected override void OnDataSet(Entity data)
        {
            EventBus.AddListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, TempUpdateAP);
            EventBus.WithContext(data).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshCurrentAP);
            EventBus.AddListener<ValueTuple<Entity, SkillNodeConfig>>(CharacterEvents.SKILL_LEARNED, RefreshCurrentSP);
            
            InputManager.UI.FocusUp.performed += OnFocusOnAttribute;
            InputManager.UI.FocusDown.performed += OnFocusOnSkill;
            InputManager.UI.MoveLeft.performed += OnMoveLeftAttribute;
            InputManager.UI.MoveRight.performed += OnMoveRightAttribute;
            InputManager.UI.ScrollWheel.performed += OnScrollWheel;
            foreach (var button in m_focusOnSkillButtons)
                button.OnClick.AddListener(FocusOnSkills);
            m_switchFocusButton.OnClick.AddListener(SwitchFocus);
            
            // Computed before `RefreshFocus` runs, because `RefreshFocus` reads `m_isPlayer`.
            m_isPlayer = ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data);
            m_dispatcher.Dispatch(UIState.IsPlayer, m_isPlayer);
            
            RefreshCurrentAP();
            // Focus resets to the attribute tabs for each new entity. `RefreshFocus` then moves it
            // to the skill list if the entity isn't a player.
            m_focusOnSkill = false;
            RefreshFocus();
            // Both subviews are set up before the tab selection is built, because `SelectFirst`
            // below calls `OnCategorySelected`, which refreshes them.
            m_skillTreeAttributeSkillView.Setup(Data);
            m_skillTreeAPSlider.Setup(Data);
            
            // `SelectFirst` triggers `OnCategorySelected` for the first attribute. That clears any
            // temporary AP change and refreshes the skill view and the slider for that attribute.
            m_tabSelection = new SelectionList<CharacterAttribute>(EnumTraits<CharacterAttribute>.Values, OnCategorySelected);
            m_tabSelection.SetSetupOverride(SetupTab);
            m_tabSelection.SelectFirst(false);
            m_skillAttributeGroup.Setup(m_tabSelection);
            
            // The panel starts with no pending AP change, so the after-value preview state is off.
            m_dispatcher.Dispatch(UIState.APChanging, false);

            EventBus.Dispatch(UIEvents.OPEN_SKILL_TREE_SCREEN);
        }

        /// <summary>
        /// The removals mirror `OnDataSet`. The tab selection list is left in place and is rebuilt
        /// on the next data set.
        /// </summary>
        protected override void OnDataRelease(Entity data)
        {
            m_switchFocusButton.OnClick.RemoveListener(SwitchFocus);
            foreach (var button in m_focusOnSkillButtons)
                button.OnClick.RemoveListener(FocusOnSkills);
            
            EventBus.RemoveListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, TempUpdateAP);
            EventBus.WithContext(data).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshCurrentAP);
            EventBus.RemoveListener<ValueTuple<Entity, SkillNodeConfig>>(CharacterEvents.SKILL_LEARNED, RefreshCurrentSP);
            
            InputManager.UI.FocusUp.performed -= OnFocusOnAttribute;
            InputManager.UI.FocusDown.performed -= OnFocusOnSkill;
            InputManager.UI.MoveLeft.performed -= OnMoveLeftAttribute;
            InputManager.UI.MoveRight.performed -= OnMoveRightAttribute;
            InputManager.UI.ScrollWheel.performed -= OnScrollWheel;
        }

        void OnScrollWheel(InputAction.CallbackContext context)
        {
            var value = context.ReadValue<Vector2>();
            var verticalInput = value.y;
            
            // Only wheel values strictly beyond ±1 react. A positive value focuses the attributes
            // and a negative one focuses the skills, while values from -1 to 1 do nothing.
            if (verticalInput > 1) OnFocusOnAttribute(context);
            else if (verticalInput < -1) OnFocusOnSkill(context);
        }

        void OnMoveLeftAttribute(InputAction.CallbackContext context)
        {
            // Does nothing until a tab is selected, because `SelectedIndex` has no meaning before
            // then.
            if (!m_tabSelection.HasSelected) return;

            var index = m_tabSelection.SelectedIndex;
            
            // Wraps around at the start. With four attributes, index 0 moves to index 3.
            m_tabSelection.Select(index == 0 ? m_tabSelection.Count - 1 : index - 1, instant:false);
        }
        
        void OnMoveRightAttribute(InputAction.CallbackContext context)
        {
            if (!m_tabSelection.HasSelected) return;
            
            var index = m_tabSelection.SelectedIndex;

            // Wraps around at the end. The last index moves back to 0.
            m_tabSelection.Select(index == m_tabSelection.Count - 1 ? 0 : index + 1, instant:false);
        }

        void OnFocusOnAttribute(InputAction.CallbackContext context)
        {
            // Returns early when focus is already on the attributes, so `RefreshFocus` and its
            // dispatch don't repeat.
            if (!m_focusOnSkill)
                return;
            
            m_focusOnSkill = false;
            RefreshFocus();
        }
        
        void FocusOnSkills()
        {
            if (m_focusOnSkill)
                return;

            m_focusOnSkill = true;
            RefreshFocus();
        }

        void OnFocusOnSkill(InputAction.CallbackContext context)
        {
            FocusOnSkills();
        }

        /// <summary>
        /// Toggles focus. For a non-player, `RefreshFocus` immediately sets it back to true.
        /// </summary>
        void SwitchFocus()
        {
            m_focusOnSkill = !m_focusOnSkill;
            RefreshFocus();
        }

        void RefreshFocus()
        {
            if (!m_isPlayer)
                m_focusOnSkill = true;

            // Shows the key that leaves the current focus: the FocusUp binding while on the skills
            // and the FocusDown binding while on the attributes. The text is uppercased.
            var keyText = m_focusOnSkill ? InputManager.UI.FocusUp.GetBindingDisplayString() : InputManager.UI.FocusDown.GetBindingDisplayString();
            m_switchKey.Set(keyText.ToUpper());
            
            m_dispatcher.Dispatch(UIState.FocusOnSkill, m_focusOnSkill);
        }
        
        void SetupTab(Component tabComponent, CharacterAttribute tab)
        {
            // Each tab button receives its attribute together with this panel's entity.
            tabComponent.ISetup(new SkillTreeAttributeButton.AttributeParameters(tab, Data), SetupParameter.CloseDispatch(false, false));
        }

        void OnCategorySelected(CharacterAttribute attribute, bool instant)
        {
            // Changing category throws away this character's pending temporary AP change before
            // the subviews redraw for the new attribute.
            EventBus.WithContext(Data).Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGE_REMOVED);
            
            m_skillTreeAttributeSkillView.Refresh((int)attribute);
            m_skillTreeAPSlider.Refresh((int) attribute);
        }

        void TempUpdateAP(AttributePointChangeData attributePointChangeData)
        {
            // The AP preview applies only to player characters that have level data. Any other
            // entity leaves the preview untouched.
            if (!ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data))
                return;
            
            var hasObject = ECS.HasObject<BaseLevelData>(Data);
            if (!hasObject)
                return;

            var currentAP = (int) ECS.GetObject<BaseLevelData>(Data).AttributePoints;
            var tempAPChanged = attributePointChangeData.ChangedValue;

            // Any non-zero change, negative ones included, counts as changing.
            var changingAP = tempAPChanged != 0;
            m_dispatcher.Dispatch(UIState.APChanging, changingAP);

            // The preview shows current AP minus the pending change. For example, 7 AP with a
            // change of 3 shows 4.
            m_APValueAfter.Set(currentAP - tempAPChanged);
        }

        void RefreshCurrentAP()
        {
            // Re-running the entity view setup redraws the values bound to this entity.
            m_entityViewDispatcher.Setup(Data);
        }
        
        /// <summary>
        /// `SKILL_LEARNED` is subscribed without an entity context. The tuple is ignored, so any
        /// learned skill triggers this redraw.
        /// </summary>
        void RefreshCurrentSP(ValueTuple<Entity, SkillNodeConfig> obj)
        {
            m_entityViewDispatcher.Setup(Data);
        }
    }
}

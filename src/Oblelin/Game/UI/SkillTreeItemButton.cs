/*
 * Drives one skill-tree node button. It reads the character entity and skill node from its
 * CharacterSkillPack, shows the icon and level, and pushes state flags (active or passive, ready
 * to learn, learned, ultimate) to its UIEventDispatcher. Progress on the hold button moves a scan
 * effect upward. When the hold completes, OnActivated asks SkillTreeHandler to learn the node; on
 * success it flags the node learned, plays the learned effect and raises ACTIVE_SKILLS_CHANGED on
 * the character's event context. In this class Refresh is the only place that can make the button
 * interactable, so a hold does nothing until Refresh has run with valid data.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using static Oblelin.Engine.GeneralECS.Common.ECS;
using Oblelin.Engine.Events;
using Oblelin.Game.Input;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class SkillTreeItemButton : ViewUI<CharacterSkillPack>, IUICustomEventProvider
    {
        /// <summary>
        /// AdditionalEvents exposes the AdditionalUIState enum type, whose values are the extra
        /// masks this button dispatches and triggers.
        /// </summary>
        public Type AdditionalEvents => typeof(AdditionalUIState);
            
        [SerializeField] private Image m_icon;
        [SerializeField] private TextTarget m_levelText;
        [SerializeField] private OblelinHoldButton m_oblelinHoldButton;
        /// <summary>
        /// Fraction of the container height where the scan effect starts once a hold has begun;
        /// 0.25 puts the effect at a quarter of the height, and hold progress fills the remaining
        /// three quarters.
        /// </summary>
        [SerializeField] private float m_fillStartPercentage = 0.25f;
        [SerializeField] private RectTransform m_fillScanEffectContainer;
        [SerializeField] private RectTransform m_fillScanEffect;
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private TooltipElement m_tooltipElement;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        #region Unity Events
        protected override void OnEnable()
        {
            base.OnEnable();
            // Listeners are attached only while enabled and are detached again in OnDisable, so a
            // disabled button reacts neither to hold progress nor to global key presses.
            m_oblelinHoldButton.OnValueChanged.AddListener(OnValueChanged);
            m_oblelinHoldButton.OnActivated.AddListener(OnActivated);
            InputManager.UI.AnyKey.performed += OnAnyKeyPerformed;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_oblelinHoldButton.OnValueChanged.RemoveListener(OnValueChanged);
            m_oblelinHoldButton.OnActivated.RemoveListener(OnActivated);
            InputManager.UI.AnyKey.performed -= OnAnyKeyPerformed;
        }
        #endregion

        #region Button Callbacks
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Invalid data clears the button instead of running the rest of Refresh, which
            // dereferences SkillNode and CharacterEntity.
            if (!Data.IsValid())
            {
                SetEmpty();
                return;
            }

            m_icon.sprite = Data.SkillNode.SkillConfig.Icon;
            // Characters without a SkillTree component keep whatever level text was shown before.
            if (EntityManager.HasComponent<SkillTree>(Data.CharacterEntity))
            {
                int level = EntityManager.GetComponentObject<SkillTree>(Data.CharacterEntity).GetSkillLevel(Data.SkillNode.SkillConfig);
                m_levelText.Set(level);
            }

            bool isUltimtateSkill = SkillTreeHandler.IsSkillUltimate(Data.SkillNode);
            bool isActiveSkill = Data.SkillNode.SkillConfig is BaseActiveSkillConfig;
            bool isPlayableCharacter = EntityManager.HasComponent<PlayerCharacterComponent>(Data.CharacterEntity);
            bool isLearned = SkillTreeHandler.IsLearned(Data.CharacterEntity, Data.SkillNode);
            bool isUnlocked = SkillTreeHandler.IsUnlocked(Data.CharacterEntity, Data.SkillNode);
            // An unlocked node is learnable for a player character; once learned it stays
            // learnable only if it is ultimate. For example, a learned ultimate gives true and a
            // learned normal skill gives false.
            bool learnable = isPlayableCharacter && isUnlocked && (!isLearned || isUltimtateSkill);
            // Interactable also requires enough skill points, while ReadyToLearn below reflects
            // learnability alone, so a node can show as ready and still not accept a hold.
            m_oblelinHoldButton.Interactable = learnable && IsSkillPointsEnough();

            SetScanEffectPos(0f);
            
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsActiveSkill, isActiveSkill);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsPassiveSkill, !isActiveSkill);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.ReadyToLearn, learnable);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Learned, isLearned);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsUltimateSkill, isUltimtateSkill);

            m_tooltipElement.enabled = true;
            // SetupTooltip reads Data each time it is invoked, so the tooltip reflects the current
            // pack rather than a copy taken here.
            m_tooltipElement.SetBinder(SetupTooltip);

            OnDataStateChanged?.Invoke(true);
        }

        private void OnAnyKeyPerformed(InputAction.CallbackContext obj)
        {
            // Any UI key press refreshes the tooltip, without animation.
            m_tooltipElement.OnDataSourceRefresh(true, AnimationFactory.None);
        }

        private void SetEmpty()
        {
            m_oblelinHoldButton.Interactable = false;
            m_tooltipElement.enabled = false;
            
            // Reports true, the same as a populated refresh.
            OnDataStateChanged?.Invoke(true);
        }
        #endregion
        

        #region Tooltip
        private void SetupTooltip(GameObject tooltipObject)
        {
            var baseSkillConfig = Data.SkillNode.SkillConfig;
            bool isSkillLearned = SkillTreeHandler.IsLearned(Data.CharacterEntity, Data.SkillNode);
            // The control tip is requested only for nodes that are not yet learned.
            tooltipObject.ISetup(new SkillTreeNodeTipData(Data.CharacterEntity, baseSkillConfig, Data.SkillNode, !isSkillLearned));
        }
        #endregion
        
        #region Oblelin Hold button
        public void OnActivated()
        {
            // Non-player characters never learn through this button.
            if (!EntityManager.HasComponent<PlayerCharacterComponent>(Data.CharacterEntity)) return;

            bool isLearnSucceeded = SkillTreeHandler.TryLearn(Data.CharacterEntity, Data.SkillNode);
            if (isLearnSucceeded)
            {
                // On success the pressed state is cleared and Learned is raised right away,
                // without a full Refresh. ACTIVE_SKILLS_CHANGED on the character's context lets
                // listeners such as SkillTreeNodeDetail rerun their learning state.
                m_dispatcher.Dispatch(UIEvent.Pressed, false);
                m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Learned, true);
                m_dispatcher.Trigger((UIEventMask)AdditionalUIState.PlayLearnedEffect);

                EventBus.WithContext(Data.CharacterEntity).Dispatch(CharacterEvents.ACTIVE_SKILLS_CHANGED);
            }

            // The scan effect returns to the bottom whether or not learning succeeded.
            SetScanEffectPos(0f);
        }

        public void OnValueChanged(float ratio)
        {
            // Below 1% progress the start offset is dropped, so an idle or released hold sits at
            // the bottom; from 1% up the effect starts at m_fillStartPercentage.
            SetScanEffectPos(ratio, ratio >= 0.01f ? m_fillStartPercentage : 0f);
        }

        private bool IsSkillPointsEnough()
        {
            if (!Data.IsValid()) return false;
            
            var levelData = EntityManager.GetComponentObject<BaseLevelData>(Data.CharacterEntity);
            int skillPointsCost = SkillTreeHandler.GetSkillPointsCost(Data.CharacterEntity, Data.SkillNode);
            // Equal values suffice: 3 points against a cost of 3 returns true.
            return levelData.SkillPoints >= skillPointsCost;
        }

        private void SetScanEffectPos(float ratio, float startPercentage = 0f)
        {
            float containerHeight = m_fillScanEffectContainer.rect.height;
            float startPosition = startPercentage * containerHeight;
            // Maps ratio linearly onto the height above the start offset. With height 200 and
            // start 0.25, startPosition is 50, and ratio 0.5 gives 50 + 0.5 × 150 = 125.
            float yPos = startPosition + ratio * (containerHeight - startPosition);
            Vector2 anchoredPosition = m_fillScanEffect.anchoredPosition;
            // Only y changes; the x position is kept.
            anchoredPosition = new Vector3(anchoredPosition.x, yPos);
            m_fillScanEffect.anchoredPosition = anchoredPosition;
        }
        #endregion

        /// <summary>
        /// Raised with true at the end of every Refresh and SetEmpty.
        /// </summary>
        public event Action<bool> OnDataStateChanged;

        /// <summary>
        /// The extra mask bits start at bit 19 and are cast to UIEventMask when used.
        /// PlayLearnedEffect is fired with Trigger rather than dispatched with a value.
        /// </summary>
        private enum AdditionalUIState
        {
            IsActiveSkill = 1 << 19,
            IsPassiveSkill = 1 << 20,
            ReadyToLearn = 1 << 21,
            Learned = 1 << 22,
            IsUltimateSkill = 1 << 23,
            PlayLearnedEffect = 1 << 24,
        }
    }
}

/*
 * Runs the re-spec tab. It shows the player's current attribute and skill points next to the
 * maxima reported by `CloningFacilityHelper`, along with the charge cost of a re-spec. The confirm
 * button is enabled only while the charges cover `ChargesForReSpec` and at least one of the two
 * point counts is below its maximum. Each condition is also dispatched as a `ReSpecState` flag, so
 * the UI can react to it on its own. `Setup` caches the player's level data and has to come before
 * `ShowInfo`. A confirm click first re-checks eligibility and then opens a double-choice popup,
 * and only the popup's confirm asks the system to re-spec.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;

using I2.Loc;

using Unity.Entities;

using UnityEngine;

using Oblelin.Game.UI;
using TMPro;
using Game.Character.Scripts.Level;
using Game.General.Scripts.Building.CloningFacility;

namespace Oblelin.Game.UI
{
    public class CloningReSpecPanelUI : UIWidget, IUICustomEventProvider
    {
        [Flags]
        enum ReSpecState
        {
            /// <summary>
            /// Each flag is dispatched as a separate boolean state through `m_dispatcher`. The
            /// values are the distinct bits 1 &lt;&lt; 20 to 1 &lt;&lt; 23.
            /// </summary>
            ReSpecButtonAvailable = 1 << 20,
            ChargeEnough = 1 << 21,
            APAlreadyMax = 1 << 22,
            SPAlreadyMax = 1 << 23,
        }
        
        /// <summary>
        /// Reports `ReSpecState` as the extra event type this panel dispatches.
        /// </summary>
        public Type AdditionalEvents => typeof(ReSpecState);
        
        
        [SerializeField] LevelView m_characterLevelProgressUI;
        
        [SerializeField] TextMeshProUGUI m_currentAPNumber;
        [SerializeField] TextMeshProUGUI m_maxAPNumber;

        [SerializeField] TextMeshProUGUI m_currentSPNumber;
        [SerializeField] TextMeshProUGUI m_maxSPNumber;
        
        [SerializeField] SkillTreeAttributeButton[] m_categoryButtons;
        
        [SerializeField] TextMeshProUGUI m_costItemText;
        [SerializeField] OblelinButton m_confirmButton;
        
        [SerializeField] LocalizedString m_doubleChoiceContent;

        Entity m_playerEntity;
        /// <summary>
        /// Cached once in `Setup`. `ShowInfo` and `CanReSpec` read point counts from this object
        /// rather than from the entity passed in.
        /// </summary>
        BaseLevelData m_playerLevelData;
        CloningFacilitySystem m_cloningFacilitySystem;
        CloningFacilityConfig m_cloningFacilityConfig;

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // The confirm listener exists only while the panel is shown. `OnHideBegin` removes the
            // same delegate, so repeated show/hide cycles never stack handlers.
            m_confirmButton.OnClick.AddListener(ConfirmReSpec);
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            m_confirmButton.OnClick.RemoveListener(ConfirmReSpec);
        }


        public void Setup(Entity entity, CloningFacilitySystem cloningFacilitySystem)
        {
            m_playerEntity = entity;
            
            m_cloningFacilitySystem = cloningFacilitySystem;
            m_cloningFacilityConfig = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig;

            // This has to happen before the `ShowInfo` call below, which dereferences
            // `m_playerLevelData`.
            m_playerLevelData = ECS.GetObject<BaseLevelData>(m_playerEntity);
            ShowInfo(m_playerEntity);
        }

        public void ShowInfo(Entity entity)
        {
            
            m_characterLevelProgressUI.Setup(entity);
            
            m_currentAPNumber.text = m_playerLevelData.AttributePoints.ToString();
            m_currentSPNumber.text = m_playerLevelData.SkillPoints.ToString();
            
            var maxAP = CloningFacilityHelper.GetMaxAttributePoints();
            var maxSP = CloningFacilityHelper.GetMaxSkillPoints();
            
            m_maxAPNumber.text = $"{maxAP}";
            m_maxSPNumber.text = $"{maxSP}";
            
            // The check is `>=`, so a count above the maximum also counts as maxed. For example,
            // AP 5 with a maximum of 5 sets `APAlreadyMax` to true.
            var APAlreadyMax = m_playerLevelData.AttributePoints >= maxAP;
            var SPAlreadyMax = m_playerLevelData.SkillPoints >= maxSP;
            
            m_dispatcher.Dispatch(ReSpecState.APAlreadyMax, APAlreadyMax);
            m_dispatcher.Dispatch(ReSpecState.SPAlreadyMax, SPAlreadyMax);
            
            var playerAttributes = ECS.Get<CharacterAttributesComponent>(m_playerEntity);
            var skillPointSetting = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.LevelDataConfig.LevelData.SkillPoints;

            m_costItemText.text = $"{m_cloningFacilityConfig.ChargesForReSpec}";
            // `ChargeEnough` is dispatched separately from `ReSpecButtonAvailable`. This lets the
            // UI show that the player can afford a re-spec even when both point counts being at
            // maximum blocks it.
            var chargeEnough = m_cloningFacilitySystem.CanSpendCloningCharges(m_cloningFacilityConfig.ChargesForReSpec);
            var canReSpec = CanReSpec();
           
            m_dispatcher.Dispatch(ReSpecState.ChargeEnough, chargeEnough);
            m_dispatcher.Dispatch(ReSpecState.ReSpecButtonAvailable, canReSpec);
            // Button interactivity always matches the `ReSpecButtonAvailable` flag dispatched just
            // above.
            m_confirmButton.Interactable = canReSpec;
        }

        void ConfirmReSpec()
        {
            // Eligibility is re-checked at click time, because charges or points may have changed
            // since the last `ShowInfo`.
            if (!CanReSpec())
                return;
            
            // The localized string's term is passed, not the translated text. Nothing is spent
            // here: spending happens only in `OnConfirm`.
            PopupWindowHelper.Instance.ShowDoubleChoice(m_doubleChoiceContent.mTerm, onConfirm: OnConfirm);
        }
        
        void OnConfirm()
        {
            // Runs only from the popup's confirm choice.
            m_cloningFacilitySystem.TryReSpecUsingCloningCharge();
        }
        
        /// <summary>
        /// A re-spec is allowed when the charges cover `ChargesForReSpec` and at least one of AP or
        /// SP is below its maximum. For example, AP 3/5 with SP 4/4 is allowed, while AP 5/5 with
        /// SP 4/4 is refused.
        /// </summary>
        bool CanReSpec()
        {
            if (!m_cloningFacilitySystem.CanSpendCloningCharges(m_cloningFacilityConfig.ChargesForReSpec))
                return false;

            var maxAP = CloningFacilityHelper.GetMaxAttributePoints();
            var maxSP = CloningFacilityHelper.GetMaxSkillPoints();
            
            var APAlreadyMax = m_playerLevelData.AttributePoints >= maxAP;
            var SPAlreadyMax = m_playerLevelData.SkillPoints >= maxSP;
            if (APAlreadyMax && SPAlreadyMax)
                return false;

            return true;
        }
    }
}

/*
 * Shows one crew member: a crew slot in the detail window, or an entry in the result screen.
 * Assigning a member fills in the gear score, character view, name and state, and releasing it
 * returns the state to Available. Setup with a mission pack stores the mission and, for result
 * entries, shows mastery rank-up and level-up info when the mission succeeded. Button presses are
 * re-raised as events or open the character overview. Parents toggle extra visual flags through
 * the CrewMemberUIEvents bits.
 */
using System;
using System.Threading;
using UnityEngine;
using Unity.Entities;
using UnityEngine.Serialization;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Mastery;
using Game.CrewExpedition;

namespace Oblelin.Game.UI.CrewExpedition
{
    public class CrewExpeditionMemberViewUI : StateView<CrewExpeditionMember, CrewExpeditionMember.CrewState>, ISetupable<CrewExpeditionMissionDataPack>, IUICustomEventProvider
    {
        /// <summary>
        /// Each value is a single bit cast to UIEventMask, so the flags switch on and off
        /// independently.
        /// </summary>
        public enum CrewMemberUIEvents
        {
            OnReadyLevelUp = 1 << 19,
            
            OnReadySelect = 1 << 20,
            
            OnNewAdded = 1 << 21,
            
            Available = 1 << 22,
            
            OnGoing = 1 << 23,
        }
        
        public Type AdditionalEvents => _addtionalEvents;
        
        private static readonly Type _addtionalEvents = typeof(CrewMemberUIEvents);
        
        [SerializeField] EntityViewDispatcher m_characterEntityViewDispatcher;
        [SerializeField] TextTarget m_gearScoreText;
        [SerializeField] OblelinButton m_button;
        [SerializeField] OblelinRightClickButton m_rightClickButton;
        [SerializeField] OblelinButton m_editButton;

        [FormerlySerializedAs("m_isMasteryShowed")]
        [SerializeField] bool m_isUsedInExpeditionResultUI = false;
        
        /// <summary>
        /// Set by Setup and reset to EMPTY_DATA in OnDisable.
        /// </summary>
        CrewExpeditionMissionDataPack m_missionData;
        [SerializeField] CrewExpeditionMemberMasteryUpUI m_nonCombatMasteryRankUpIcon;
        [SerializeField] CrewExpeditionMemberMasteryUpUI m_combatMasteryRankUpIcon;
        
        [SerializeField]CrewExpeditionMemberLevelupUI m_levelUpUI; 
        
        [SerializeField] TextTarget m_employeeNameTag;
        public event Action<CrewExpeditionMemberViewUI> OnMemberClicked;
        public event Action<CrewExpeditionMemberViewUI> OnMemberRightClicked;
        
        protected override void OnDataSet(CrewExpeditionMember data)
        {
            base.OnDataSet(data);
            m_gearScoreText.Set(CrewExpeditionMissionHelper.GetEmployeeCrewExpeditionTotalGearScore(data.MemberEntity));
            m_characterEntityViewDispatcher.Setup(data.MemberEntity);
            Dispatcher.SetState(data.CurrentState);
            // The name comes straight from the member entity's EntityNameComponent, so that entity
            // must carry the component.
            var name = ECS.EntityManager.GetComponentData<EntityNameComponent>(data.MemberEntity).Name;
            m_employeeNameTag.Set(name);
        }
        
        private void UpdateMissionSuccessInfo(bool isMissionSuccess)
        {
            //this method should only be called in result UI
            if (!m_isUsedInExpeditionResultUI || Data.MemberEntity == Entity.Null)
                return;

            // On success, the combat icon takes the member's weapon mastery type from the helper,
            // while the non-combat icon takes the mission's mastery type. Level-up is asked of the
            // helper with the mission's expedition config.
            if (isMissionSuccess)
            {
                var nonCombatMasteryType = m_missionData.MissionBaseData.NonCombatMasteryType;
                var weaponType = CrewExpeditionMissionHelper.GetEmployeeCombatMasteryType(Data);
                
                m_combatMasteryRankUpIcon.Setup(weaponType);
                m_nonCombatMasteryRankUpIcon.Setup(nonCombatMasteryType);

                m_combatMasteryRankUpIcon.Show();
                m_nonCombatMasteryRankUpIcon.Show();

                var isLevelup = CrewExpeditionMissionHelper.IsMemberBaseMasteryLevelUp(Data, m_missionData.ExpeditionConfig);
                
                m_levelUpUI.Setup(isLevelup);
            }
            else
            {
                m_combatMasteryRankUpIcon.HideInstant();
                m_nonCombatMasteryRankUpIcon.HideInstant();
                m_levelUpUI.HideInstant();
            }
        }
        
        protected override void OnDataRelease(CrewExpeditionMember data)
        {
            base.OnDataRelease(data);
            Dispatcher.SetState(CrewExpeditionMember.CrewState.Available);
        }

        public void Setup(CrewExpeditionMissionDataPack data)
        {
            m_missionData = data;
            // Only the Success state counts as success; every other state takes the hide branch.
            UpdateMissionSuccessInfo(data.CurrentState == ExpeditionMisstionState.Success);
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // Each button is optional on the prefab, so a null one is simply not wired. OnDisable
            // mirrors these checks.
            if (m_button != null)
            {
                m_button.OnClick.AddListener(NotifyMemberClicked);
            }
            if (m_rightClickButton != null)
            {
                m_rightClickButton.OnClick.AddListener(NotifyMemberRightClicked);
            }
            if (m_editButton != null)
            {
                m_editButton.OnClick.AddListener(GotoCharacterScreen);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_button != null)
            {
                m_button.OnClick.RemoveListener(NotifyMemberClicked);
            }
            if (m_rightClickButton != null)
            {
                m_rightClickButton.OnClick.RemoveListener(NotifyMemberRightClicked);
            }
            if (m_editButton != null)
            {
                m_editButton.OnClick.RemoveListener(GotoCharacterScreen);
            }
            
            m_missionData = CrewExpeditionMissionDataPack.EMPTY_DATA;
        }

        void NotifyMemberClicked()
        {
            OnMemberClicked?.Invoke(this);
        }
        
        void NotifyMemberRightClicked()
        {
            OnMemberRightClicked?.Invoke(this);
        }

        void GotoCharacterScreen()
        {
            if (HasData)
            {
                // Opens the character overview without hiding the current screen, on the Loadout
                // tab for this member.
                UIManager.Instance.Push<OverviewMainUI>(TransitionType.DontHide, (screen) =>
                {
                    screen.Setup(Data.MemberEntity, OverviewMainUI.TabIndex.Loadout);
                });
            }
        }

        public void UpdateNextSelectedFrame(bool isReady)
        {
            Dispatcher.Dispatch((UIEventMask)CrewMemberUIEvents.OnReadySelect, isReady);
        }

        public void UpdateAdditionalEvents(CrewMemberUIEvents crewMemberUIEvents, bool state)
        {
            Dispatcher.Dispatch((UIEventMask)crewMemberUIEvents, state);
        }

        /// <summary>
        /// Clears every CrewMemberUIEvents bit by walking all enum values. The detail window calls
        /// this before rebuilding its slots.
        /// </summary>
        public void ResetAdditionalEvents()
        {
            var crewMemberUIEvents = EnumTraits<CrewMemberUIEvents>.Values;

            foreach (var events in crewMemberUIEvents)
            {
                Dispatcher.Dispatch((UIEventMask)events, false);
            }
        }
    }
}

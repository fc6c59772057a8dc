/*
 * Shows the details of one crew expedition mission and lets the player assemble or cancel its
 * crew. The view covers duration, gear score against the requirement, rewards, mastery info, one
 * slot per required archetype and a success rate taken from the best employee set. UpdateState
 * redraws in a fixed order: basic info, crew slots, then requirements. Picking members in the
 * selection list or right-clicking them off edits the data pack's CrewMemberList in place, then
 * refreshes this view and rebuilds the selection list. The start and cancel buttons share one
 * handler, which raises the start or cancel event depending on the mission's current state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Equipment;
using Game.CrewExpedition;

namespace Oblelin.Game.UI.CrewExpedition
{
    public class CrewExpeditionDetailUI : StateView<CrewExpeditionMissionDataPack, ExpeditionMisstionState>
    {
        /// <summary>
        /// Receives CrewListNotEnough from RefreshSelectedCrew, true while the crew list is empty.
        /// </summary>
        [SerializeField] UIEventDispatcher m_mainWindowDispatcher;

        [SerializeField] ListView m_crewMemberList;
        [SerializeField] CrewExpeditionMemberViewUI m_crewListElementPrefab;
        [SerializeField] ListView m_requiredArchetypeList;
        [SerializeField] RequiredCharacterArchetypeViewUI m_requiredArchetypePrefab;

        [Header("Detail Window Reward List")]
        [SerializeField] ItemViewDispatcher m_simpleItemPrefab;
        [SerializeField] ListView m_mixedRewards;
        [SerializeField] LootDropItemView m_lootDropViewPrefab;

        [SerializeField] CrewSelectionList m_crewSelectionList;
        [SerializeField] TextTarget m_missionNameText;
        [SerializeField] TextTarget m_missionDescriptionText;
        [SerializeField] IntegerTextTarget m_dayLeftText;
        [SerializeField] IntegerTextTarget m_totalDayText;
        [SerializeField] TextTarget m_successRateText;

        [SerializeField] CanvasGroup m_extraRateGroup;
        [SerializeField] TextTarget m_extraRateText;

        [Header("gear score compare")]
        [SerializeField] ValueComparisonView m_gearScoreComparison;
        [SerializeField] IntegerTextTarget m_gearScoreText;
        [SerializeField] IntegerTextTarget m_requireGearScoreText;

        [Header("Buttons")]
        [FormerlySerializedAs("m_actionButton")]
        [SerializeField] OblelinButton m_startMissionButton;
        [SerializeField] OblelinHoldButton m_cancelMissionButton;
        
        [Header("MasteryInfo")] 
        [SerializeField] CrewExpeditionMasteryInfoUI m_baseMasteryInfo;
        [SerializeField] CrewExpeditionMasteryInfoUI m_combatMasteryinfo;
        
        /// <summary>
        /// Holds the entity added last by OnCrewSelected. The next RefreshSelectedCrew flags that
        /// member's slot OnNewAdded and resets this to Entity.Null, so the highlight plays once per
        /// addition.
        /// </summary>
        Entity m_currentSelectedMemberEntity = Entity.Null;
        /// <summary>
        /// Mirrors the selection list's enabled flag. While it is true, the first empty crew slot
        /// is flagged OnReadySelect.
        /// </summary>
        bool m_isCrewSelectionListEnabled;
        
        public event Action<CrewExpeditionMissionDataPack> OnMissionStartClicked;
        public event Action<CrewExpeditionMissionDataPack> OnMissionCancelClicked;
        /// <summary>
        /// Clamps the rate to 0..1 before showing it, so 1.4 shows as a full percent and a negative
        /// rate shows as zero. The "P" format follows the current culture's percent style. The
        /// group is hidden through alpha only when the clamped rate is approximately zero.
        /// </summary>
        void SetExtraSuccessRate(float rate)
        {
            rate = Mathf.Clamp01(rate);
            m_extraRateText.Set(rate.ToString("P"));
            m_extraRateGroup.alpha = Mathf.Approximately(0f, rate) ? 0f : 1.0f;
        }

        public void HideCrewSelectionList()
        {
            if (m_crewSelectionList.IsShowing)
            {
                m_crewSelectionList.Hide();
            }
        }

        void RefreshBasicMissionInfo()
        {
            var dataPack = Data;
            
            var missionInfo = dataPack.MissionBaseData;
            m_totalDayText.SetInstant((int)missionInfo.Duration);
            // An ongoing mission shows its remaining days. Any other state shows the full
            // duration, so a 5-day mission not yet started reads 5 of 5.
            m_dayLeftText.SetInstant((int)(dataPack.CurrentState == ExpeditionMisstionState.OnGoing ? (uint)dataPack.DaysLeft : missionInfo.Duration));
            m_missionNameText.Set(missionInfo.MissionName);
            m_missionDescriptionText.Set(missionInfo.MissionDescription);
            m_gearScoreText.SetInstant(dataPack.CurrentGearScore);
            var missionRequireGearScore = (int)missionInfo.RequiredGearScore;
            m_requireGearScoreText.SetInstant(missionRequireGearScore);
            // The comparison gets the signed difference: gear score 120 against a requirement of
            // 100 passes +20, and 80 against 100 passes -20.
            m_gearScoreComparison.Setup(Data.CurrentGearScore - missionRequireGearScore);

            // One list holds both reward kinds. Random loot drops are added first with the loot
            // prefab, then fixed rewards with the simple item prefab.
            m_mixedRewards.Clear();
            for (var i = 0; i < dataPack.MissionBaseData.RandomRewards.LootDrops.Count; i++)
            {
                var element = m_mixedRewards.Add(m_lootDropViewPrefab);
                element.Setup(dataPack.MissionBaseData.RandomRewards.LootDrops[i]);
            }
            for (var i = 0; i < dataPack.MissionBaseData.FixedRewards.Length; i++)
            {
                var element = m_mixedRewards.Add(m_simpleItemPrefab);
                element.Setup(dataPack.MissionBaseData.FixedRewards[i]);
            }

            var extraRate = CrewExpeditionMissionHelper.GetScanningTowerExtraSuccessRate();
            SetExtraSuccessRate(extraRate);
            
            m_baseMasteryInfo.Setup(dataPack.MissionBaseData.NonCombatMasteryType, CrewExpeditionGlobalConfig.Instance.BaseMasteryDetailedDescription);
            m_combatMasteryinfo.Setup(CrewExpeditionGlobalConfig.Instance.CombatMasteryRewardDescription.mTerm);
            
            // The start button is active in every state except OnGoing and the cancel button only
            // in OnGoing, so exactly one of the two is visible.
            Dispatcher.SetState(dataPack.CurrentState);   
            m_startMissionButton.gameObject.SetActive(!(dataPack.CurrentState == ExpeditionMisstionState.OnGoing));
            m_cancelMissionButton.gameObject.SetActive(dataPack.CurrentState == ExpeditionMisstionState.OnGoing);
        }
        /// <summary>
        /// RefreshSelectedCrew runs before RefreshCharacterRequirements, but both read the same
        /// CrewMemberList.
        /// </summary>
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            RefreshBasicMissionInfo();
            RefreshSelectedCrew();
            RefreshCharacterRequirements();
        }

        void RefreshSelectedCrew()
        {
            var dataPack = Data;
            // Missing lists count as empty, so no slots are built instead of throwing.
            var requirements = dataPack.MissionBaseData.RequiredCharacterArchetype ?? new List<RequiredCharacterArchetype>();
            var currentMembers = dataPack.CrewMemberList ?? new List<CrewExpeditionMember>();
            
            // The old views' handlers are detached and their extra UI flags reset before Clear.
            // This way, even if Add hands back the same view instance, it ends with one
            // subscription and no stale flags.
            for (var i = 0; i < m_crewMemberList.Count; i++)
            {
                if (m_crewMemberList[i] is CrewExpeditionMemberViewUI crewView)
                {
                    crewView.OnMemberClicked -= OnMemberClicked;
                    crewView.OnMemberRightClicked -= OnMemberRightClicked;
                    crewView.ResetAdditionalEvents();
                }
            }

            m_crewMemberList.Clear();
            var isCurrentMemberSetupWaitingSelect = true;
            // Builds one slot per required archetype and fills them with members in list order.
            // With 3 requirements and 1 member: slot 0 shows the member, slot 1 is empty and
            // flagged OnReadySelect if the selection list is enabled, and slot 2 is empty.
            for (var i = 0; i < requirements.Count; i++)
            {
                var crewExpeditionMemberView = m_crewMemberList.Add(m_crewListElementPrefab);
                crewExpeditionMemberView.OnMemberClicked += OnMemberClicked;
                crewExpeditionMemberView.OnMemberRightClicked += OnMemberRightClicked;

                crewExpeditionMemberView.UpdateAdditionalEvents(CrewExpeditionMemberViewUI.CrewMemberUIEvents.Available,
                    dataPack.CurrentState == ExpeditionMisstionState.Available);
                
                crewExpeditionMemberView.UpdateAdditionalEvents(CrewExpeditionMemberViewUI.CrewMemberUIEvents.OnGoing,
                    dataPack.CurrentState == ExpeditionMisstionState.OnGoing);
                
                if (i < currentMembers.Count)
                {
                    crewExpeditionMemberView.SetupAndWait(currentMembers[i]);
                    if (m_currentSelectedMemberEntity == currentMembers[i].MemberEntity)
                    {
                        crewExpeditionMemberView.UpdateAdditionalEvents(CrewExpeditionMemberViewUI.CrewMemberUIEvents.OnNewAdded,true);
                        m_currentSelectedMemberEntity = Entity.Null;  
                    }
                }
                else
                {
                    crewExpeditionMemberView.Clear(false, AnimationFactory.None);
                    // The flag makes only the first empty slot the ready-to-select slot.
                    if (isCurrentMemberSetupWaitingSelect && m_isCrewSelectionListEnabled)
                    {
                        crewExpeditionMemberView.UpdateAdditionalEvents(CrewExpeditionMemberViewUI.CrewMemberUIEvents.OnReadySelect,true);
                        isCurrentMemberSetupWaitingSelect = false;
                    }
                }
            }
            
            m_crewSelectionList.SetSelectedMember(currentMembers);
            m_mainWindowDispatcher.Dispatch(UIEventMask.CrewListNotEnough, (currentMembers.Count == 0));  
            
            #region Set Start button interactable
            // The start button needs at least one member, not a full crew.
            var shouldInteractable = currentMembers.Count != 0;
            m_startMissionButton.Interactable = shouldInteractable;
            #endregion
        }

        /// <summary>
        /// With members present, GetBestEmployeeSet supplies both the archetype entries to list and
        /// the probability. The probability is shown as a percent rounded up, so 0.423 becomes 42.3
        /// and displays 43. With no members, the rate shows 0 and the list comes from the pack's
        /// RequiredArchetypeResult.
        /// </summary>
        void RefreshCharacterRequirements()
        {
            var dataPack = Data;
            m_requiredArchetypeList.Clear();
            var members = dataPack.CrewMemberList ?? new List<CrewExpeditionMember>();
            if (members.Count > 0)
            {
                var bestEmployeeSet = CrewExpeditionMissionHelper.GetBestEmployeeSet(dataPack, members, out var bestProbability, out _);
                
                m_successRateText.Set(Mathf.CeilToInt(bestProbability * 100f).ToString());
                foreach (var requirement in bestEmployeeSet)
                {
                    var element = m_requiredArchetypeList.Add(m_requiredArchetypePrefab);
                    element.Setup(requirement);
                }
            }
            else
            {
                m_requiredArchetypeList.Clear();
                m_successRateText.Set(Mathf.CeilToInt(0f).ToString());
                foreach (var requirement in dataPack.RequiredArchetypeResult)
                {
                    var element = m_requiredArchetypeList.Add(m_requiredArchetypePrefab);
                    element.Setup(requirement);
                }
            }
        }

        /// <summary>
        /// Left-clicking a slot only opens the selection list, and only while the mission is still
        /// Available.
        /// </summary>
        void OnMemberClicked(CrewExpeditionMemberViewUI crewView)
        {
            if (Data.CurrentState == ExpeditionMisstionState.Available && !m_crewSelectionList.IsShowing)
            {
                m_crewSelectionList.Show();
            }
        }
        
        /// <summary>
        /// Right-clicking removes the slot's member, but only before the mission starts and only
        /// when the slot holds one.
        /// </summary>
        void OnMemberRightClicked(CrewExpeditionMemberViewUI crewView)
        {
            if (Data.CurrentState == ExpeditionMisstionState.Available)
            {
                if(crewView.Data.HasMember)
                {
                    CrewExpeditionMember cacheData = crewView.Data;
                    RemoveMemberFromCrewList(cacheData);
                }                    
            }                
        }
        
        /// <summary>
        /// Matches by MemberEntity, not by the struct or object itself. A member not in the list is
        /// ignored without a refresh.
        /// </summary>
        void RemoveMemberFromCrewList(CrewExpeditionMember member)
        {
            var list = Data.CrewMemberList;
            var removeMemberIndex = list.FindIndex(pack => pack.MemberEntity == member.MemberEntity);
            if (removeMemberIndex < 0)
                return;
            
            list.RemoveAt(removeMemberIndex);
            Refresh();
            m_crewSelectionList.RefreshList();
        }

        /// <summary>
        /// Releasing the data drops crew picks from a mission still Available, so unstarted
        /// selections are not kept in the pack. Started missions keep their crew.
        /// </summary>
        protected override void OnDataRelease(CrewExpeditionMissionDataPack data)
        {
            base.OnDataRelease(data);
            ClearAvailableMissionCrewMemberList();
        }

        public void ClearAvailableMissionCrewMemberList()
        {
            if (Data.CurrentState == ExpeditionMisstionState.Available)
            {
                Data.CrewMemberList.Clear();
            }
        }

        /// <summary>
        /// Every subscription made here is undone in OnDisable. The selection list starts hidden
        /// each time this view is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            m_startMissionButton.OnClick.AddListener(OnActionButtonClicked);
            // The cancel control is a hold button, so it triggers on OnActivated instead of
            // OnClick.
            m_cancelMissionButton.OnActivated.AddListener(OnActionButtonClicked);
            m_crewSelectionList.OnCrewSelected += OnCrewSelected;
            m_crewSelectionList.OnCrewSelectionListEnabled += OnCrewSelectionListEnabled;
            OblelinInputModule.OnClickNothing += OnClickNothing;
            m_crewSelectionList.HideInstant();
            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnEquipmentWindowChanged);
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();

            m_startMissionButton.OnClick.RemoveListener(OnActionButtonClicked);
            m_cancelMissionButton.OnActivated.RemoveListener(OnActionButtonClicked);
            m_crewSelectionList.OnCrewSelected -= OnCrewSelected;
            m_crewSelectionList.OnCrewSelectionListEnabled -= OnCrewSelectionListEnabled;
            OblelinInputModule.OnClickNothing -= OnClickNothing;
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnEquipmentWindowChanged);
        }
        
        
        void OnCrewSelectionListEnabled(bool isCrewSelectionListEnabled)
        {
            m_isCrewSelectionListEnabled = isCrewSelectionListEnabled;
            RefreshSelectedCrew();
        }
        
        /// <summary>
        /// A member already in Selected state acts as a toggle and is removed. Otherwise the add is
        /// refused when the crew count equals the requirement count, the member is Occupied, the
        /// entry has no member, or the entity is already in the list. An accepted member is
        /// remembered so its slot gets the OnNewAdded flag on the refresh that follows.
        /// </summary>
        void OnCrewSelected(CrewExpeditionMember selectedMember)
        {
            var dataPack = Data;
            if (selectedMember.CurrentState == CrewExpeditionMember.CrewState.Selected)
            {
                RemoveMemberFromCrewList(selectedMember);
                return;
            }

            if (dataPack.CrewMemberList.Count == dataPack.MissionBaseData.RequiredCharacterArchetype.Count ||
                selectedMember.Occupied)
            {
                return;
            }

            var crewList = dataPack.CrewMemberList;
            var index = crewList.FindIndex(pack => pack.MemberEntity == selectedMember.MemberEntity);
            
            if(!selectedMember.HasMember || index > -1)
                return;

            crewList.Add(selectedMember);
            m_currentSelectedMemberEntity = selectedMember.MemberEntity;
            Refresh();
            m_crewSelectionList.RefreshList();
        }

        /// <summary>
        /// Any click that hits nothing closes the selection list.
        /// </summary>
        void OnClickNothing()
        {
            m_crewSelectionList.Hide();
        }

        /// <summary>
        /// The selection list is hidden before the validity check, so it closes even when the pack
        /// is invalid and no event fires.
        /// </summary>
        void OnActionButtonClicked()
        {
            var dataPack = Data;
            m_crewSelectionList.HideInstant();

            if (!IsValid(dataPack))
            {
                return;
            }
            if (dataPack.CurrentState == ExpeditionMisstionState.OnGoing)
            {
                OnMissionCancelClicked?.Invoke(dataPack);
            }
            else
            {
                OnMissionStartClicked?.Invoke(dataPack);
            }
        }

        /// <summary>
        /// Data is re-read only when MainHUD becomes the active screen. The selection list is
        /// rebuilt only if it is currently open.
        /// </summary>
        void OnEquipmentWindowChanged(UIScreen screen)
        {
            if (screen is MainHUD)
            {
                Refresh();
                if (m_crewSelectionList.IsShowing)
                {
                    m_crewSelectionList.RefreshList();
                }
            }
        }
    }
}

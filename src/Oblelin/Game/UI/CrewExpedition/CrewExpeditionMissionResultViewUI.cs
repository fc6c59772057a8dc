/*
 * Shows the outcome of one crew expedition mission: its name, its crew, its rewards, and a success
 * or fail animation. UpdateState runs each time the data changes. It pushes the mission state into
 * the Dispatcher and the accept-part animator, then refills the text and both lists. In the
 * Success state the player clicks the loot box, and StartLootBoxAnimation plays the open trigger,
 * waits, hides the success widget and reveals the next button. The m_isLootBoxOpenAnimShowing flag
 * is reset on enable and disable and makes clicks during the open sequence do nothing. EventBus
 * events go out when the loot box sequence ends and from OnExpeditionSuccessAnimationFinished.
 */
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Game.CrewExpedition;
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace Oblelin.Game.UI.CrewExpedition
{
    public class CrewExpeditionMissionResultViewUI : StateViewWidget<CrewExpeditionMissionDataPack, ExpeditionMisstionState> {
        [SerializeField]
        private TextTarget      m_missionNameText;
        [SerializeField]
        private DataList<CrewExpeditionMember, CrewExpeditionMemberViewUI> m_crewList;

        [SerializeField]
        private DataList<ItemQuantity, DataReceiver<ItemQuantity>> m_rewards;

        [SerializeField]
        private UIWidget m_success;

        [SerializeField]
        private OblelinButton m_successConfirmButton;

        [SerializeField]
        private Animator m_lootBoxAnimator;

        [SerializeField]
        private float m_lootBoxAnimTime;

        [SerializeField]
        private Animator m_acceptPartAnimator;

        [SerializeField]
        private OblelinButton m_nextButton;

        [SerializeField]
        private CrewExpeditionMissionResultViewUI m_resultUI;

        /// <summary>
        /// Each parameter name is hashed once per instance, so the SetBool and SetTrigger calls
        /// below pass int IDs rather than strings.
        /// </summary>
        private int m_animBoolSuccess = Animator.StringToHash("Success");
        private int m_animBoolFail = Animator.StringToHash("Fail");
        private int m_animTriggerIn = Animator.StringToHash("In");
        private int m_animTriggerOpen = Animator.StringToHash("Open");

        /// <summary>
        /// Guards the loot box open sequence. It is set when the sequence starts and cleared when
        /// the sequence ends or when the component is enabled or disabled.
        /// </summary>
        private bool m_isLootBoxOpenAnimShowing;

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var data = this.Data;
            Dispatcher.SetState(data.CurrentState, false);
            // Both accept-part flags are cleared before the switch, so a flag set in an earlier
            // state, for example Fail, cannot stay on after a change to Success.
            m_acceptPartAnimator.SetBool(m_animBoolFail, false);
            m_acceptPartAnimator.SetBool(m_animBoolSuccess, false);
            
            switch (this.Data.CurrentState)
            {
                case ExpeditionMisstionState.Success:
                    m_nextButton.gameObject.SetActive(false);
                    // Show is skipped when the success widget is already up, so repeated refreshes
                    // in the Success state do not restart it.
                    if (!m_success.IsShowing)
                    {
                        m_success.Show();
                    }
                    break;
                case ExpeditionMisstionState.Fail:
                    m_nextButton.gameObject.SetActive(true);
                    // The Fail flag is set asynchronously once the component is active and
                    // enabled, and UpdateState carries on without waiting.
                    StartFailInAnimation();
                    break;
                // Available and OnGoing leave both accept-part flags false and the next button as
                // it was.
                case ExpeditionMisstionState.Available:
                case ExpeditionMisstionState.OnGoing:
                    break;
            }

            var mission = data.MissionBaseData;
            m_missionNameText.Set(mission.MissionName);
            var crewPlaceholderCount = data.CrewMemberList;
            m_crewList.Clear();
            m_crewList.Set(crewPlaceholderCount);
            m_crewList.ListRoot.ISetupChildren(data);

            // Rewards are cleared first, so a mission without RandomRewards shows an empty list.
            // Otherwise the list shows the pack's ActualReward.
            m_rewards.Clear();
            if (mission.RandomRewards != null)
            {
                m_rewards.Set(data.ActualReward);
            }
        }
        
        protected override void OnEnable() {
            base.OnEnable();
            m_isLootBoxOpenAnimShowing = false;
            // Each enable replays the loot box intro trigger and adds the click handler. OnDisable
            // removes the same handler, and the pair must stay matched to avoid double
            // subscriptions.
            m_lootBoxAnimator.SetTrigger(m_animTriggerIn);
            m_successConfirmButton.OnClick.AddListener(OnLootBoxClicked);
        }

        protected override void OnDisable() {
            base.OnDisable();
            m_isLootBoxOpenAnimShowing = false;
            m_successConfirmButton.OnClick.RemoveListener(OnLootBoxClicked);    
        }

        private void OnLootBoxClicked()
        {
            if (m_success.IsShowing == false) return;
            StartLootBoxAnimation();
        }
        
        private async Task StartLootBoxAnimation()
        {
            await UITaskUtils.WaitUntil(() => isActiveAndEnabled);
            // Checked after the wait for the component to be active, so a click made while the
            // open sequence runs stops here.
            if (m_isLootBoxOpenAnimShowing) return;

            m_isLootBoxOpenAnimShowing = true;
            m_lootBoxAnimator.SetTrigger(m_animTriggerOpen);

            // m_lootBoxAnimTime is in seconds, so 1.5 becomes a 1500 ms delay before the reveal.
            await Task.Delay((int) (m_lootBoxAnimTime * 1000));
            // If the success widget was hidden during the delay, the sequence stops here. The flag
            // then stays set until OnDisable clears it.
            if (m_success.IsShowing == false) return;

            m_isLootBoxOpenAnimShowing = false;
            // The next button and the Success flag change only after the hide finishes, and the
            // finished event goes out last.
            await m_success.Hide();
            m_nextButton.gameObject.SetActive(true);
            m_acceptPartAnimator.SetBool(m_animBoolSuccess, true);
            EventBus.Dispatch(CrewExpeditionEvents.ON_EXPEDITION_LOOTBOX_ANIMATION_FINISHED);
        }

        private async Task StartFailInAnimation()
        {
            await UITaskUtils.WaitUntil(() => isActiveAndEnabled);
            m_acceptPartAnimator.SetBool(m_animBoolFail, true);
        }

        public void OnExpeditionSuccessAnimationFinished()
        {
            EventBus.Dispatch(CrewExpeditionEvents.ON_EXPEDITION_SUCCESS_ANIMATION_FINISHED);
        }
    }
}

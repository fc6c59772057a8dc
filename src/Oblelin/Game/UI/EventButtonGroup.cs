/*
 * Drives the HUD's action-point gauge and its world-map event button. While enabled, it listens
 * for action-point changes, phase changes and player stat updates. Each of these recomputes the
 * ratio of current to max action points. At zero, the button's looping punch-scale tween plays;
 * otherwise it is paused. At or below m_lowAPRatio, the low-AP image is shown. Spending points
 * briefly shows a fading "-N" text. Repair-state changes are forwarded as the WorldMapLock custom
 * UI state, and clicks on the button do nothing while a repair is in progress.
 */
using DG.Tweening;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Input;
using Oblelin.Game.Character;
using Oblelin.Game.Phase;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Game.ActionPoint;

namespace Oblelin.Game.UI
{
    public class EventButtonGroup : UIWidget, IUICustomEventProvider
    {
        public enum AdditionalState
        {
            /// <summary>
            /// Dispatching UIEventMask.Custom0, from OnEnable and OnRepairStateChanged, drives this
            /// state; it is true while a derelict building repair is in progress.
            /// </summary>
            WorldMapLock = UIEventMask.Custom0,
        }

        /// <summary>
        /// Returns the enum whose members name the custom event masks this widget dispatches.
        /// </summary>
        public System.Type AdditionalEvents
        {
            get { return typeof(AdditionalState); }
        }

        /// <summary>
        /// Threshold on the 0..1 ratio. With the default 0.2 and a max of 50 points, the low-AP
        /// image shows at 10 points or fewer.
        /// </summary>
        [SerializeField] private float m_lowAPRatio = 0.2f;

        [SerializeField] private float m_costTextFadeTime = 1.0f;
        [SerializeField] private float m_costTextStayTime = 1.0f;
        [SerializeField] private float m_punchScaleTime = 0.3f;
        [SerializeField] private int m_punchScaleVibrato = 2;

        [SerializeField] private GaugeUI m_apBar;
        [SerializeField] private Ease m_apCircleTweenEase;

        [SerializeField] private Image m_lowAPImage;

        [Header("stamina cost text")]
        [SerializeField] private TMPro.TMP_Text m_staCostText;
        [SerializeField] private RectTransform m_staCostTextTransfrom;
        [SerializeField] private Vector3 m_costTextPunchScale;

        [Header("event button")]
        [SerializeField] private OblelinButton m_oblelinButton;
        [SerializeField] private RectTransform m_eventButtonImage;
        [SerializeField] private Vector3 m_eventButtonPunchScale;
        [SerializeField] private float m_eventButtonPunchTime;
        [SerializeField] private Ease m_eventButtonTweenEase;

        /// <summary>
        /// Created in OnShown and started or paused by UpdateWorldMapStatus, depending on whether
        /// any action points remain.
        /// </summary>
        private DG.Tweening.Tween m_eventButtonActivateTween;

        /// <summary>
        /// Cached so that OnDisable removes the stats listener from the same entity context it was
        /// added to.
        /// </summary>
        private Entity m_player = Entity.Null;

        private void OnEnable() {
            // Sent instantly, so the lock matches the current repair state as soon as the widget
            // is enabled, with no transition.
            m_dispatcher.Dispatch(UIEventMask.Custom0, DerelictBuilding.IsRepairInProgress, instant: true);

            //event listner
            EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnActionPointChanged);
            EventBus.AddListener(PhaseEvents.CHANGE_PHASE, OnPhaseChanged);
            m_player = Oblelin.Engine.Singleton<GameData>.Instance.PlayerEntity;
            // Scoped to the player entity, so only that entity's STATS_UPDATED events reach this
            // widget.
            EventBus.WithContext(m_player)
                    .AddListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnCharacterStatsUpdated);
            m_oblelinButton.OnClick.AddListener(OnWorldMapButtonClicked);

            EventBus.AddListener<bool>(DerelictBuildingEvents.RepairStateChanged, OnRepairStateChanged);

            // The gauge receives a callback rather than values; it is released again in OnDisable.
            m_apBar.Setup(GetAPInfo);

            RefreshUI();
        }

        private void OnDisable() {
            // Removes every click listener on the button, not only OnWorldMapButtonClicked.
            m_oblelinButton.OnClick.RemoveAllListeners();

            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnActionPointChanged);
            EventBus.RemoveListener(PhaseEvents.CHANGE_PHASE, OnPhaseChanged);
            EventBus.WithContext(m_player)
                    .RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnCharacterStatsUpdated);
            m_player = Entity.Null;

            EventBus.RemoveListener<bool>(DerelictBuildingEvents.RepairStateChanged, OnRepairStateChanged);

            m_apBar.Release();
        }

        protected override void OnShown() {
            // Kills the previous tween so that showing the widget again does not stack a second
            // looping punch.
            m_eventButtonActivateTween?.Kill();
            // Vibrato 0 with SetLoops(-1) repeats the punch without end. It is paused at once, so
            // only UpdateWorldMapStatus starts it.
            m_eventButtonActivateTween = m_eventButtonImage.DOPunchScale(m_eventButtonPunchScale, m_eventButtonPunchTime, 0)
                                                           .SetEase(m_eventButtonTweenEase)
                                                           .SetLoops(-1); // infinite loop
            m_eventButtonActivateTween.Pause();
            RefreshUI();
        }

        private GaugeUI.GaugeInfo GetAPInfo() {
            ActionPointManager apManager = Singleton<ActionPointManager>.Instance;
            return new GaugeUI.GaugeInfo(apManager.CurrentActionPoints, apManager.MaxActionPoints);
        }

        private void RefreshUI()
        {
            // Any cost text still visible is hidden whenever the whole UI refreshes.
            m_staCostText.alpha = 0.0f;

            float maxStamina = Singleton<ActionPointManager>.Instance.MaxActionPoints;
            // For example, 15 of 60 points gives 0.25, which is above the default 0.2 threshold,
            // so the low-AP image is off.
            float normalizedStamina = Singleton<ActionPointManager>.Instance.CurrentActionPoints / maxStamina;

            UpdateWorldMapStatus(normalizedStamina);

            m_lowAPImage.enabled = normalizedStamina <= m_lowAPRatio;
        }

        private void OnActionPointChanged(ActionPointEvent.EventData eventData)
        {
            float maxStamina = Singleton<ActionPointManager>.Instance.MaxActionPoints;
            // A max of zero is treated as a full bar (1.0) instead of dividing by zero. The clamp
            // then keeps the ratio in 0..1, even if current exceeds max.
            float normalizedStamina = Mathf.Approximately(maxStamina, 0) ? 1.0f : (eventData.CurrentStamina / maxStamina);
            normalizedStamina = Mathf.Clamp01(normalizedStamina);

            UpdateWorldMapStatus(normalizedStamina);

            //warning text.
            if (eventData.EventDataType == ActionPointEvent.EventType.Cost)
            {
                // Previous minus current is the amount spent: 12 going to 9 shows "-3".
                TempShowCostText(eventData.PrevStamina - eventData.CurrentStamina);
                m_lowAPImage.enabled = normalizedStamina <= m_lowAPRatio;
            }
            else
            {
                m_lowAPImage.enabled = normalizedStamina <= m_lowAPRatio;
            }
        }

        private void TempShowCostText(uint costSta)
        {
            // Stops any running punch or fade, so quick successive costs restart the animation
            // rather than overlap.
            m_staCostText.DOKill();
            m_staCostTextTransfrom.DOKill();

            // Resets the scale so a punch interrupted mid-way does not leave the text enlarged
            // before the new punch starts.
            m_staCostTextTransfrom.localScale = Vector3.one;
            m_staCostTextTransfrom.DOPunchScale(m_costTextPunchScale, m_punchScaleTime, m_punchScaleVibrato);

            m_staCostText.text = string.Format("-{0}", costSta);
            m_staCostText.alpha = 1.0f;
            // The text stays fully visible for m_costTextStayTime seconds, then fades out over
            // m_costTextFadeTime.
            m_staCostText.DOFade(0, m_costTextFadeTime).SetDelay(m_costTextStayTime);
        }

        private void OnWorldMapButtonClicked()
        {
            if (DerelictBuilding.IsRepairInProgress)
            {
                return;
            }

            // Calls OnScreenOpen on the pushed world map window from the push callback.
            UIManager.Instance.TryPush<MainHUD, Oblelin.Game.UI.WorldMap.WorldMapUI>(TransitionType.HideInstant, (window) =>
            {
                window.OnScreenOpen();
            });
        }

        private void OnPhaseChanged()
        {
            RefreshUI();
        }

        private void OnCharacterStatsUpdated(BaseCharacterLogic characterLogic)
        {
            // Stat updates for any character other than the player logic are ignored.
            if (characterLogic is global::Game.General.Scripts.Player.PlayerCharacterLogic)
            {
                RefreshUI();
            }
        }

        private void UpdateWorldMapStatus(float actionPointRatio)
        {
            // Approximately is used instead of ==, so a ratio a rounding error away from zero
            // still counts as empty and starts the pulse.
            if (Mathf.Approximately(0.0f, actionPointRatio))
            {
                m_eventButtonActivateTween.Play();
            }
            else
            {
                m_eventButtonActivateTween.Pause();
            }
        }

        private void OnRepairStateChanged(bool isInRepairingState)
        {
            m_dispatcher.Dispatch(UIEventMask.Custom0, isInRepairingState, instant: true);
        }
    }
}

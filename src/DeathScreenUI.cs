/*
 * Counts down after a mission death and offers deploy or return to base. Setup stores both
 * callbacks, shows the mission name and cloning charges, and enables deploy only when the current
 * charges reach the respawn cost. It also dispatches that flag as a custom UI event. Showing the
 * screen starts a coroutine that ticks once per second; if time runs out and no button was
 * pressed, it calls the return callback. Hiding the screen stops the coroutine.
 */
using System;
using System.Collections;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Game.General.Scripts.Building.CloningFacility;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using YieldInstruction = UnityEngine.YieldInstruction;

public class DeathScreenUI: UIScreen,IUICustomEventProvider
{
    [SerializeField]
    TMP_Text m_missionTitle;

    [SerializeField]
    float m_countDownSeconds;

    [SerializeField]
    TMP_Text m_countDownText;

    [SerializeField]
    UIFiller m_fillBar;

    [SerializeField]
    LocalizationParamsManager m_currentAmountParams;
    
    [SerializeField]
    OblelinButton m_deployButton;
    
    [SerializeField]
    OblelinButton m_returnBaseButton;

    /// <summary>
    /// One WaitForSeconds instance is reused for every tick.
    /// </summary>
    private YieldInstruction m_yieldInstruction = new WaitForSeconds(1);

    Coroutine m_wait;

    Action m_confirmAction;
    Action m_returnAction;

    float m_remainSeconds;

    private bool m_interacted;

    /// <summary>
    /// Cast to UIEventMask when dispatched; AdditionalEvents exposes this enum as the provider's
    /// extra event type.
    /// </summary>
    enum CloningState
    {
        CloningChargeEnough = 1 << 20
    }

    public Type AdditionalEvents => typeof(CloningState);

    private void OnEnable()
    {
        m_deployButton.OnClick.AddListener(OnConfirm);
        m_returnBaseButton.OnClick.AddListener(OnReturnBase);
    }

    private void OnDisable()
    {
        m_deployButton.OnClick.RemoveListener(OnConfirm);
        m_returnBaseButton.OnClick.RemoveListener(OnReturnBase);
    }

    protected override void OnShowBegin()
    {
        base.OnShowBegin();

        // Resets the time and the bar on each show, so a re-shown screen restarts the full
        // countdown.
        m_remainSeconds = m_countDownSeconds;
        m_fillBar.ChangeValue(0);

        m_wait = StartCoroutine(CountDown());
    }

    protected override void OnHidden()
    {
        // Runs the base hidden logic before stopping the countdown.
        base.OnHidden();

        if (m_wait != null)
        {
            StopCoroutine(m_wait);
        }
    }

    public void Setup(MissionConfig missionConfig, Action confirmAction, Action returnAction)
    {
        m_confirmAction = confirmAction;
        m_returnAction = returnAction;

        m_interacted = false;

        m_missionTitle.text = missionConfig.Name;

        int currentCharges = ECS.GetExistingSystem<CloningFacilitySystem>().GetCurrentCloningCharges();
        int chargesForReSpawn = GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn;

        var chargesEnough = currentCharges >= chargesForReSpawn;

        m_currentAmountParams.SetParameterValue("NEEDED", chargesForReSpawn.ToString());
        m_currentAmountParams.SetParameterValue("CURRENT", currentCharges.ToString());

        m_dispatcher.Dispatch((UIEventMask)CloningState.CloningChargeEnough, chargesEnough);

        m_deployButton.Interactable = chargesEnough;
    }

    IEnumerator CountDown()
    {
        // Example with 3 seconds: shows 00:03, 00:02, 00:01 and 00:00 with the bar at 0, 1/3, 2/3
        // and 1, then the time drops to -1 and the loop ends.
        while (m_remainSeconds >= 0)
        {
            int minutes = (int)(m_remainSeconds / 60);
            float seconds = (m_remainSeconds % 60);
            m_countDownText.text = $"{minutes:00}:{seconds:00}";

            m_fillBar.ChangeValue(1 - (m_remainSeconds / m_countDownSeconds));

            yield return m_yieldInstruction;

            m_remainSeconds--;
        }

        // After a button press, m_interacted stops the timeout from also calling return.
        if (m_remainSeconds < 0 && !m_interacted)
        {
            OnReturnBase();
        }
    }

    private void OnConfirm()
    {
        m_interacted = true;
        m_confirmAction.Invoke();
    }

    private void OnReturnBase()
    {
        m_interacted = true;
        m_returnAction.Invoke();
    }

    protected override void OnCancel() { }
}

/*
 * Shows one happiness outcome of a dilemma choice as a signed amount beside the visitor's name,
 * and dispatches two custom UI events, exactly one of them true, so bound elements can switch
 * between a positive and a negative look. The HappinessType enum is exposed through
 * AdditionalEvents so those extra event flags are recognised.
 */
using System;
using Oblelin.Engine.UI;
using Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission;

public class DilemmaHappinessOutcomeUI : DataWidget<DilemmaHappinessOutcome>,  IUICustomEventProvider
{
    public System.Type AdditionalEvents => _additionalType;
    private static readonly Type _additionalType = typeof(HappinessType);

    private enum HappinessType
    {
        /// <summary>
        /// Each value is a single bit, so it can be cast to UIEventMask and dispatched as its own
        /// flag.
        /// </summary>
        Positive        = 1 << 20,
        Negative        = 1 << 21,
    }
    
    [UnityEngine.SerializeField] private TextTarget         m_happiness;
    [UnityEngine.SerializeField] private TextTarget         m_visitorName;
    
    protected override void OnDataSet(DilemmaHappinessOutcome dilemmaOutcome)
    {
        // Zero counts as positive: a happiness of 0 shows as "+0", and -15 shows as "-15" because
        // the sign is put in front of the absolute value.
        var percentText = dilemmaOutcome.Happiness >= 0 ? '+' : '-';
        m_dispatcher.Dispatch((UIEventMask)HappinessType.Positive, dilemmaOutcome.Happiness >= 0);
        m_dispatcher.Dispatch((UIEventMask)HappinessType.Negative, !(dilemmaOutcome.Happiness >= 0));
        m_happiness.Set(percentText.ToString() + Math.Abs(dilemmaOutcome.Happiness).ToString());
        m_visitorName.Set(dilemmaOutcome.EmployeeConfig.Name);
    }
    
    protected override void OnDataRelease(DilemmaHappinessOutcome data) {}
}

/*
 * Shows the money change of one dilemma outcome as a signed amount; unlike the happiness widget,
 * it dispatches no custom events.
 */
using System;
using Oblelin.Engine.UI;
using Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission;

public class DilemmaMoneyOutcomeUI : DataWidget<DilemmaMoneyOutcome>,  IUICustomEventProvider
{
    public System.Type AdditionalEvents { get; }
    
    [UnityEngine.SerializeField] private TextTarget m_money;
    
    protected override void OnDataSet(DilemmaMoneyOutcome dilemmaOutcome)
    {
        // Zero counts as positive, so 0 shows as "+0" and -250 shows as "-250".
        var percentText = dilemmaOutcome.Money >= 0 ? '+' : '-';
        m_money.Set(percentText.ToString()+Math.Abs(dilemmaOutcome.Money).ToString());
    }
    
    protected override void OnDataRelease(DilemmaMoneyOutcome data) {}
}

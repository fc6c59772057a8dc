/*
 * Shows an outcome that unlocks a point of interest: it writes the point's name and dispatches one
 * event per point-of-interest type, so the icon bound to the matching type is shown.
 * PointOfInterestTypeMask is exposed as AdditionalEvents so that these flags are recognised.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission;

public class DilemmaUnlockActionOutcomeUI : DataWidget<DilemmaUnlockActionOutcome>,  IUICustomEventProvider
{
    public Type AdditionalEvents => _additionalType;
    
    private static readonly Type _additionalType = typeof(PointOfInterestTypeMask);
    
    [UnityEngine.SerializeField] private TextTarget m_text;
    
    protected override void OnDataSet(DilemmaUnlockActionOutcome dilemmaOutcome)
    {
        SetUpMissionTypeIcon(dilemmaOutcome);
        m_text.Set(dilemmaOutcome.UnlockActionConfig.PoiConfig.Name);
    }
    
    protected override void OnDataRelease(DilemmaUnlockActionOutcome data) {}

    private void SetUpMissionTypeIcon(DilemmaUnlockActionOutcome data)
    {
        // All five types are dispatched on every setup so that icons from earlier data are
        // switched off. For a Mission point, Mission gets true and the other four get false. A
        // type outside these five leaves every icon off.
        m_dispatcher.Dispatch((UIEventMask)PointOfInterestTypeMask.Dilemma, data.UnlockActionConfig.PoiConfig.Type == PointOfInterestType.Dilemma);
        m_dispatcher.Dispatch((UIEventMask)PointOfInterestTypeMask.Mission, data.UnlockActionConfig.PoiConfig.Type == PointOfInterestType.Mission);
        m_dispatcher.Dispatch((UIEventMask)PointOfInterestTypeMask.Outpost, data.UnlockActionConfig.PoiConfig.Type == PointOfInterestType.Outpost);
        m_dispatcher.Dispatch((UIEventMask)PointOfInterestTypeMask.Dungeon, data.UnlockActionConfig.PoiConfig.Type == PointOfInterestType.Dungeon);
        m_dispatcher.Dispatch((UIEventMask)PointOfInterestTypeMask.Story, data.UnlockActionConfig.PoiConfig.Type == PointOfInterestType.Story);
    }
}

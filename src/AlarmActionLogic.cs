/*
 * Component action that activates or deactivates its alarm according to the chosen type; any other
 * type value does nothing.
 */
using UnityEngine;

public class AlarmActionLogic : ActionLogic
{
    [SerializeField] AlarmActionType m_alarmActionType;
    [SerializeField] AlarmLogic m_alarmLogic;
    public override void ExecuteAction()
    {
        switch (m_alarmActionType)
        {
            case AlarmActionType.ActivateAlarm:
                m_alarmLogic.ActivateAlarm();
                break;
            case AlarmActionType.DeactivateAlarm:
                m_alarmLogic.DeactivateAlarm();
                break;
        }
    }
}

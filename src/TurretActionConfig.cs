/*
 * Config action that broadcasts either a turret type or a turret state on the event bus, depending
 * on an action-type field.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Combat;
using UnityEngine;
using Oblelin.Game;

[CreateAssetMenu(fileName = "TurretActionConfig", menuName = "Oblelin/Config/Actions/TurretActionConfig")]
public class TurretActionConfig : ActionConfig
{
    [SerializeField]
    private TurretActionType m_turretActionType;

    [SerializeField]
    private TurretType m_turretType;

    [SerializeField]
    private TurretState m_turretState;

    public override void ExecuteAction()
    {
        switch (m_turretActionType)
        {
            // Each execution dispatches only the event for the selected type, and the field that
            // is not selected is ignored. Other action type values dispatch nothing.
            case TurretActionType.TurretType:
                EventBus.Dispatch(TurretEvents.SET_TURRET_TYPE, m_turretType);
                break;

            case TurretActionType.TurretState:
                EventBus.Dispatch(TurretEvents.SET_TURRET_STATE, m_turretState);
                break;
        }
    }
}

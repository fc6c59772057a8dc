/*
 * Scene action that sets a turret's type or state, depending on an action-type field. By default
 * the value is broadcast on the event bus to every listener. With apply-to-self set, it goes only
 * to a TurretLogic on this same GameObject.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Combat;
using UnityEngine;
using Oblelin.Game;

public class TurretActionLogic : ActionLogic
{
    [SerializeField]
    private TurretActionType m_turretActionType;

    [SerializeField]
    private TurretType m_turretType;

    [SerializeField]
    private TurretState m_turretState;

    /// <summary>
    /// When false, the change goes out through the event bus instead of to this object.
    /// </summary>
    [SerializeField]
    private bool m_applyToSelf;

    public override void ExecuteAction()
    {
        switch (m_turretActionType)
        {
            case TurretActionType.TurretType:
                if (!m_applyToSelf)
                {
                    EventBus.Dispatch(TurretEvents.SET_TURRET_TYPE, m_turretType);
                }
                else
                {
                    // If this GameObject has no TurretLogic, the self-applied change is skipped
                    // with no message.
                    if (TryGetComponent(out TurretLogic turretLogic))
                    {
                        turretLogic.SetTurretType(m_turretType);
                    }
                }
                break;

            case TurretActionType.TurretState:
                if (!m_applyToSelf)
                {
                    EventBus.Dispatch(TurretEvents.SET_TURRET_STATE, m_turretState);
                }
                else
                {
                    // Same lookup as in the type branch. A missing TurretLogic leaves the state
                    // unchanged.
                    if (TryGetComponent(out TurretLogic turretLogic))
                    {
                        turretLogic.SetTurretState(m_turretState);
                    }
                }
                break;
        }
    }
}

/*
 * Plays a cinematic directly through an assigned SlateCinematicLogic. When none is assigned, it
 * instead dispatches its cinematic ID on the event bus.
 */
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Game.Cinematic;

public class SlateCinematicActionLogic : ActionLogic
{
    [SerializeField]
    private SlateCinematicLogic m_slateCinematicLogic;

    [SerializeField]
    private CinematicID m_cinematicID;

    public override void ExecuteAction()
    {
        if (m_slateCinematicLogic != null)
        {
            m_slateCinematicLogic.Play();
        }
        else if (m_cinematicID != CinematicID.None)
        {
            EventBus.Dispatch(CinematicEvents.PLAY_CINEMATIC, m_cinematicID);
        }
    }
}

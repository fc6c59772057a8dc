/*
 * Plays a linked cinematic component directly when one is set. Otherwise it broadcasts a play
 * event for the chosen ID, unless that ID is None.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Cinematic;
using UnityEngine;
using UnityEngine.Serialization;

public class CinematicActionLogic : ActionLogic
{
    [SerializeField] CinematicLogic m_cinematicLogic;
    [SerializeField] CinematicID m_cinematicID;

    public override void ExecuteAction()
    {
        if (m_cinematicLogic != null)
        {
            m_cinematicLogic.Play();
            return;
        }
        
        if (m_cinematicID != CinematicID.None)
        {
            EventBus.Dispatch(CinematicEvents.PLAY_CINEMATIC, m_cinematicID);
        }
    }
}

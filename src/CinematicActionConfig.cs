/*
 * Asset action that broadcasts a play-cinematic event with its set ID, and does nothing when the
 * ID is None.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Cinematic;
using UnityEngine;

[CreateAssetMenu(fileName = "CinematicActionConfig", menuName = "Oblelin/Config/Actions/CinematicActionConfig")]
public class CinematicActionConfig : ActionConfig
{
    [SerializeField] CinematicID m_cinematicID;
    
    public override void ExecuteAction()
    {
        if (m_cinematicID != CinematicID.None)
        {
            EventBus.Dispatch(CinematicEvents.PLAY_CINEMATIC, m_cinematicID);
        }
    }
}

using UnityEngine;

/// <summary>
/// Posts combat sound events on an emitter; an unset or invalid event is skipped.
/// </summary>
public static class CombatSounds
{
    public static void PostPlayEvent(AK.Wwise.Event soundEvent, GameObject emitter)
    {
        Post(soundEvent, emitter);
    }

    /// <summary>
    /// Stopping is done by a Wwise event of its own, posted like any other.
    /// </summary>
    public static void PostStopEvent(AK.Wwise.Event soundEvent, GameObject emitter)
    {
        Post(soundEvent, emitter);
    }

    private static void Post(AK.Wwise.Event soundEvent, GameObject emitter)
    {
        if (soundEvent != null && soundEvent.IsValid())
        {
            soundEvent.Post(emitter);
        }
    }
}

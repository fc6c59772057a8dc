using UnityEngine;

//Calls AkSoundEngine.PostEvent, but without specific position info etc.
public class PostWwiseEventActionLogic : ActionLogic
{
    [SerializeField]
    private AK.Wwise.Event m_soundEvent;

    public override void ExecuteAction()
    {
        // Posted on this component's own object, so the sound plays from where the action lives.
        m_soundEvent.Post(gameObject);
    }
}

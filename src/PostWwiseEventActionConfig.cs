/*
 * Config action that posts its Wwise event on the MusicManager's GameObject instead of a
 * positioned emitter. GetDescription returns fixed editor text saying so.
 */
using Oblelin.Engine;
using UnityEngine;

//Calls AkSoundEngine.PostEvent, but without specific position info etc.
[CreateAssetMenu(fileName = "PostWwiseEventActionConfig", menuName = "Oblelin/Config/Actions/PostWwiseEventActionConfig")]
public class PostWwiseEventActionConfig : ActionConfig
{
    [SerializeField]
    private AK.Wwise.Event m_event = null;

    public override void ExecuteAction()
    {
        // MusicManager.Instance is read when the action runs, so the manager must exist at that
        // point.
        m_event.Post(MusicManager.Instance.gameObject);
    }

    public override string GetDescription()
    {
        return "This is to post a Wwise event without specific position info etc.; attached to MusicManager";
    }
}

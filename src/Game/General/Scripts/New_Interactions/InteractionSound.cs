/*
 * Plays the configured Wwise start, end or failure event on this component's GameObject. The
 * null-conditional call skips any event reference that is null.
 */
namespace Game.General.Scripts.New_Interactions
{
    using UnityEngine;

    public class InteractionSound : MonoBehaviour
    {
        [SerializeField] private AK.Wwise.Event m_interactionStartSoundEvent;
        [SerializeField] private AK.Wwise.Event m_interactionEndSoundEvent;
        [SerializeField] private AK.Wwise.Event m_interactionFailedSoundEvent;

        public void PlayStart()
        {
            m_interactionStartSoundEvent?.Post(gameObject);
        }

        public void PlayEnd()
        {
            m_interactionEndSoundEvent?.Post(gameObject);
        }

        public void PlayFailed()
        {
            m_interactionFailedSoundEvent?.Post(gameObject);
        }
    }
}

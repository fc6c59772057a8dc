/*
 * Posts and stops Wwise UI sound events, given as event objects or names, always on the game
 * object of the one serialized m_postTarget.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class UISoundManager : MonoSingleton<UISoundManager>
    {
        /// <summary>
        /// Must be assigned in the inspector, since every method reads its game object.
        /// </summary>
        [SerializeField] AkGameObj m_postTarget;
  
        public void PostEvent(AK.Wwise.Event evt)
        {
            evt.Post(m_postTarget.gameObject);
        }

        public void PostEvent(string evt)
        {
            AkSoundEngine.PostEvent(evt, m_postTarget.gameObject);
        }

        public void StopEvent(AK.Wwise.Event evt)
        {
            evt.Stop(m_postTarget.gameObject);
        }
    }
}

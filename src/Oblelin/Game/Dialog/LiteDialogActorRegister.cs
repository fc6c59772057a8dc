/*
 * Registers this object's transform with the lite dialog manager under its actor asset, and
 * unregisters it when the object is destroyed; SetActor swaps the actor at runtime.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.Dialog
{
    public class LiteDialogActorRegister : MonoBehaviour
    {
        [SerializeField]
        private LiteDialogActor m_dialogActor;
        private bool m_registered = false;

        private void Start()
        {
            // Registration happens at most once; if the manager is missing, an error is logged and
            // m_registered stays false, so OnDestroy will not unregister.
            if(!m_registered && m_dialogActor != null)
            {
                if (MonoSingleton<LiteDialogManager>.Instance != null)
                {
                    MonoSingleton<LiteDialogManager>.Instance.RegisterActor(m_dialogActor, this.transform);
                    m_registered = true;
                }
                else
                {
                    Debug.LogError("Lite Dialog Manager not found when registering: " + m_dialogActor.Name);
                }
            }
        }

        private void OnDestroy()
        {
            if (m_registered && m_dialogActor != null && MonoSingleton<LiteDialogManager>.Instance != null)
            {
                MonoSingleton<LiteDialogManager>.Instance.UnregisterActor(m_dialogActor);
            }
        }

        public void SetActor(LiteDialogActor actor)
        {
            var manager = MonoSingleton<LiteDialogManager>.Instance;

            // The previous actor is unregistered only if it had been registered. The new actor is
            // registered whenever the manager exists, without Start's checks.
            if (m_registered && m_dialogActor != null && manager != null)
            {
                MonoSingleton<LiteDialogManager>.Instance.UnregisterActor(m_dialogActor);
            }

            m_dialogActor = actor;

            if (manager != null)
            {
                MonoSingleton<LiteDialogManager>.Instance.RegisterActor(m_dialogActor, this.transform);
                m_registered = true;
            }
            else
            {
                Debug.LogError("Lite Dialog Manager not found when registering: " + m_dialogActor.Name);
            }
        }
    }
}

/*
 * Spawns the configured listener prefab as a child, so it follows this object's position.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class AudioListenerComponent : MonoBehaviour
    {
        private Transform m_listener = null;
        private void Awake()
        {
            m_listener = Instantiate(SingletonScriptableObject<GameConfiguration>.Instance.ListenerPrefab, transform).transform;
        }
        private void Update()
        {
            // Resetting the world rotation every frame cancels the parent's turning, so the
            // listener's orientation stays fixed.
            m_listener.rotation = Quaternion.identity;
        }
    }
}

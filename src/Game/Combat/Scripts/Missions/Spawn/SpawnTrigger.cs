/*
 * Activates an enemy spawner once, the first time any collider enters the sibling TriggerCallback.
 * When the serialized UnityEvent is set, each spawned entity and its game object are forwarded to
 * it.
 */
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;
using Game.Combat.Missions;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Combat.Scripts.Missions.Spawn
{
    [RequireComponent(typeof(TriggerCallback))]
    public class SpawnTrigger : MonoBehaviour
    {
        [SerializeField] private BaseEnemySpawner m_spawner;
        
        [SerializeField] private UnityEvent<Unity.Entities.Entity, GameObject> m_onSpawn;
        
        private bool m_activated = false;
        
        private void OnEnable()
        {
            GetComponent<TriggerCallback>().OnEnter += Spawn;
        }

        private void Spawn(Collider other)
        {
            // The flag and the unsubscribe together make this one-shot. Re-enabling the component
            // subscribes again, but the flag stays true, so the spawner never activates a second
            // time.
            if (m_activated == true)
                return;
            m_activated = true;
            
            GetComponent<TriggerCallback>().OnEnter -= Spawn;
            
            if (m_onSpawn != null)
                m_spawner.Activate(((entity, go) => m_onSpawn.Invoke(entity, go)));
            else
                m_spawner.Activate();
        }
    }
}

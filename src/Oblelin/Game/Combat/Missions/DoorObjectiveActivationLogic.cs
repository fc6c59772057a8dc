/*
 * While enabled, listens on the event bus for objective-over events. When the configured objective
 * ends as Completed, it plays the director, then a coroutine waits for playback to leave the
 * Playing state and sets the NavMesh obstacle's enabled flag to m_enableObstacle. The listener is
 * added in OnEnable and removed in OnDisable, so a disabled component reacts to nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.AI;
using Oblelin.Engine.Events;
using Object = UnityEngine.Object;

namespace Oblelin.Game.Combat.Missions
{
    public class DoorObjectiveActivationLogic : MonoBehaviour
    {
        [SerializeField] private PlayableDirector m_director;
        [SerializeField] private MissionObjectiveConfig m_targetObjective;
        [SerializeField] private NavMeshObstacle m_obstacle;
        [SerializeField] private bool m_enableObstacle;

        private void OnEnable()
        {
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
        }

        private void OnObjectiveOver(MissionObjectiveEventData eventData)
        {
            // Both conditions must hold: another objective, or this one ending with any status
            // other than Completed, leaves the director and obstacle untouched.
            if (eventData.Node.Value == m_targetObjective &&
                eventData.Data.ObjectiveStatus == MissionObjectiveStatus.Completed)
            {
                m_director.Play();
                // Started by name, so this string must stay equal to the coroutine method's name.
                StartCoroutine("DisableObstacle");
            }
        }

        private IEnumerator DisableObstacle()
        {
            // Polls once per frame, so the obstacle changes only once the director is no longer in
            // the Playing state.
            while (m_director.state == PlayState.Playing)
            {
                yield return null;
            }

            // The obstacle ends up enabled when m_enableObstacle is true and disabled when it is
            // false.
            m_obstacle.enabled = m_enableObstacle;
        }
    }
}

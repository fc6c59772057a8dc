/*
 * Plays a timeline when any mission ends as Complete, then waits until the director stops playing
 * and leaves the mission. It listens only while enabled.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;
using UnityEngine.Playables;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionSuccessAnimationLogic : MonoBehaviour
    {
        [SerializeField]
        private PlayableDirector m_director;

        private void OnEnable()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        private void OnMissionOver(MissionData mission)
        {
            // A mission that ends with any other status triggers nothing.
            if (mission.MissionStatus == MissionStatus.Complete)
            {
                m_director.Play();
                StartCoroutine(WaitForClipEnd());
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        private IEnumerator WaitForClipEnd()
        {
            // Checked each frame; the mission is left only once the director's state is no longer
            // Playing.
            yield return new WaitUntil(() => m_director.state != PlayState.Playing);
            MonoSingleton<MissionLogic>.Instance.LeaveMission();
        }
    }
}

/*
 * When the one mission it is assigned to completes, it runs the configured actions, moves the
 * timeline root to the player and plays the timeline. Once the timeline stops, it leaves the
 * mission. The listener is added and removed with the component's enabled state.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;
using UnityEngine.Playables;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionSuccessMoveAndPlayAnimation : MonoBehaviour
    {
        [SerializeField]
        private PlayableDirector m_director;
        
        [SerializeField]
        private GameObject m_timelineRoot;
            
        [SerializeField]
        private MissionConfig m_currentMission;
        
        [SerializeField]
        private List<ActionLogic> m_actionLogics = new List<ActionLogic>();
        
        [SerializeField]
        private List<ActionConfig> m_actionConfigs = new List<ActionConfig>();

        private void OnEnable()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        private void OnMissionOver(MissionData mission)
        {
            // Checks by reference against the assigned config, so the end of every other mission
            // is ignored.
            if (mission.Config != m_currentMission)
            {
                return;
            }
            
            if (mission.MissionStatus == MissionStatus.Complete)
            {
                // Actions run before the timeline starts, and the action configs are passed this
                // object's name.
                ActionSystem.ExecuteActionLogics(gameObject, m_actionLogics);
                ActionSystem.ExecuteActionConfigs($"{name}", m_actionConfigs);
                Vector3 playerPostion = GameData.Instance.Player.transform.position;
                // The root is placed where the player stands at this moment, and it is not
                // parented, so it does not follow the player afterwards.
                m_timelineRoot.transform.SetPositionAndRotation(playerPostion, new Quaternion());
                m_timelineRoot.SetActive(true);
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
            yield return new WaitUntil(() => m_director.state != PlayState.Playing);
            MonoSingleton<MissionLogic>.Instance.LeaveMission();
        }
    }
}

/*
 * Drives the boss's eye. Once a mission starts it faces the player, eases its two lids open or
 * shut from the parent HyperCubeLogic's phase and turret count, and owns the two-stage health that
 * moves the fight to phase 2 and then ends the mission. Until MISSION_STARTED supplies the player,
 * Update does nothing.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

public class HyperCubeEyeLogic : MonoBehaviour
{
   [SerializeField] GameObject   m_upperEyeLid;
   [SerializeField] GameObject   m_lowerEyeLid;
   [SerializeField] Vector3      m_upperEyeLidOpen;
   [SerializeField] Vector3      m_upperEyeLidClosed;
   [SerializeField] Vector3      m_lowerEyeLidOpen;
   [SerializeField] Vector3      m_lowerEyeLidClosed;
   GameObject                    m_target;
   /// <summary>
   /// Once a target exists, Update recomputes this every frame, so the serialized value only shows
   /// before then.
   /// </summary>
   [SerializeField] bool         m_openEye = true;
   HyperCubeLogic                m_hyperCubeLogic;
   const int         PHASE_1_HEALTH = 250;
   const int         PHASE_2_HEALTH = 250;

   void Awake()
   {
      EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
   }

   void OnDestroy()
   {
      EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
   }

   void OnMissionStarted(MissionData missionData)
   {
      m_target = Singleton<GameData>.Instance.Player;
   }

   void Start()
   {
      // Both Update and the first death handler use this, so a HyperCubeLogic must sit on this
      // object or a parent.
      m_hyperCubeLogic     = GetComponentInParent<HyperCubeLogic>();
      BaseDamageable damagable = GetComponent<BaseDamageable>();
      damagable.Health           = PHASE_1_HEALTH;
      // The handler below captures this flag so the first death is handled only once. Any later
      // DeathEvent sees true and returns, leaving the nested handler to end the mission.
      bool phase2Started         = false;
      damagable.DeathEvent       += () =>
                         {
                            if (phase2Started)
                            {
                               return;
                            }
                            phase2Started = true;
                            m_hyperCubeLogic.TriggerTransitionToPhase2();
                            damagable.Health     = PHASE_2_HEALTH;
                            // Runs on the death after the refill. It hides the parent object and,
                            // if a MissionLogic exists, marks the mission complete, dispatches
                            // MISSION_OVER and leaves.
                            damagable.DeathEvent += () =>
                                         {
                                            transform.parent.gameObject.SetActive(false);

                                            MissionLogic logic = MonoSingleton<MissionLogic>.Instance;
                                            if (logic != null)
                                            {
                                               MissionData missionData = logic.MissionData;
                                               missionData.SetMissionStatus(MissionStatus.Complete);
                                               EventBus.Dispatch(MissionEvent.MISSION_OVER, missionData);
                                               logic.LeaveMission();
                                            }
                                         };
                            return;
                         };
   }

   void Update()
   {
      if (!m_target)
      {
         return;
      }

      transform.LookAt(m_target.transform.position);

      // The eye opens only after phase 1 has begun, and then only when no spawned turrets remain
      // or once phase 2 is reached.
      m_openEye = m_hyperCubeLogic.Phase != HyperCubePhase.Phase0 &&
                  (m_hyperCubeLogic.NumTurrets == 0 || m_hyperCubeLogic.Phase == HyperCubePhase.Phase2);
      if (m_openEye)
      {
         // Slerp with Time.deltaTime as t closes that share of the remaining angle each frame,
         // about 1/60 at 60 fps, so the lid slows as it nears its pose.
         m_upperEyeLid.transform.localRotation
            = Quaternion.Slerp(m_upperEyeLid.transform.localRotation, Quaternion.Euler(m_upperEyeLidOpen),
               Time.deltaTime);
         m_lowerEyeLid.transform.localRotation
            = Quaternion.Slerp(m_lowerEyeLid.transform.localRotation, Quaternion.Euler(m_lowerEyeLidOpen),
               Time.deltaTime);
      }
      else
      {
         m_upperEyeLid.transform.localRotation
            = Quaternion.Slerp(m_upperEyeLid.transform.localRotation, Quaternion.Euler(m_upperEyeLidClosed),
               Time.deltaTime);
         m_lowerEyeLid.transform.localRotation
            = Quaternion.Slerp(m_lowerEyeLid.transform.localRotation, Quaternion.Euler(m_lowerEyeLidClosed),
               Time.deltaTime);
      }
   }
}

/*
 * Runs the main cube of a boss fight. When a chosen objective completes and a short delay passes,
 * it enters phase 1: it spawns turrets on a timer and cycles its two tentacles between a slam
 * stance and paired sweeps. The public callbacks OnTransitionToSweepCompleted,
 * OnTransitionToSlamCompleted and OnSweepCompleted advance that cycle. OnTurretDestroyed, called
 * from each turret's death handler, keeps NumTurrets in step. TriggerTransitionToPhase2 strips
 * tentacles and spawners, moves the mini cube to a set point and sets it on the player. A player
 * death after that fails the mission.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

public class HyperCubeLogic : MonoBehaviour
{
   [SerializeField] TentacleLogic               m_leftTentacle;
   [SerializeField] TentacleLogic               m_rightTentacle;
   [SerializeField] List<TurretSpawnerLogic>    m_turretSpawnerLogic =  new List<TurretSpawnerLogic>();
   [SerializeField] float                       m_startDelay         = 3f;
   [SerializeField] HyperCubeMiniLogic          m_miniCubeLogic;
   [SerializeField] Transform                   m_miniCubeDestination;
   [SerializeField] MissionObjectiveConfig      m_requiredObjectiveConfig;
   float                        m_slamTimer;
   const float       MAX_SLAM_TIME                       = 10f;
   HyperCubeAttackState         m_hyperCubeAttackState;
   int                          m_sweepCounter;
   /// <summary>
   /// The timer starts at 25 of 30, so the first wave spawns about 5 seconds into phase 1 and later
   /// waves follow every 30 seconds.
   /// </summary>
   float                        m_turretSpawnTimer      = 25f;
   const float       MAX_TURRET_SPAWN_TIME               = 30f;
   HyperCubePhase               m_phase;
   GameObject                   m_player;
   int                          m_numTurrets;
   const int         MAX_TURRETS                         = 3;
   const float       MAX_SWEEP_TIME                      = 5f;
   const int         MAX_SWEEPS                          = 2;
   /// <summary>
   /// A coroutine started by name needs a method of that name on this behaviour, and nameof keeps
   /// these strings matching through renames.
   /// </summary>
   const string      TRANSITION_TO_PHASE_2               = nameof(TransitionToPhase2);
   const string      SWEEP_TENTACLES                     = nameof(SweepTentacles);

   public HyperCubePhase         Phase       => m_phase;
   public int                    NumTurrets  => m_numTurrets;

   void Awake()
   {
      EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
   }

   void OnObjectiveOver(MissionObjectiveEventData eventData)
   {
      if (eventData.Data.ObjectiveStatus == MissionObjectiveStatus.Completed)
      {
         // Only the objective whose config is assigned here starts the fight; any other completed
         // objective is ignored.
         if (eventData.Node.Value == m_requiredObjectiveConfig)
         {
            StartCoroutine(DelayStartAttack());
         }
      }
   }

   IEnumerator DelayStartAttack()
   {
      yield return new WaitForSeconds(m_startDelay);
      m_phase = HyperCubePhase.Phase1;
   }

   void OnDestroy()
   {
      EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
   }

   void Update()
   {
      // The phase 1 cycle runs only in Phase1. In phase 2 this cube stays idle and the mini cube
      // carries the fight.
      if (m_phase == HyperCubePhase.Phase1)
      {
         UpdatePhase1();
      }
   }

   public void OnTurretDestroyed()
   {
      m_numTurrets--;
   }

   public void TriggerTransitionToPhase2()
   {
      StartCoroutine(TRANSITION_TO_PHASE_2);
   }

   IEnumerator TransitionToPhase2()
   {
      // Set first, so Update stops the phase 1 cycle and the eye opens at once, before the mini
      // cube arrives.
      m_phase = HyperCubePhase.Phase2;

      //Disable Left And Right Tentacles
      m_leftTentacle.gameObject.SetActive(false);
      m_rightTentacle.gameObject.SetActive(false);

      //Disable spawners
      for (int i = 0; i < m_turretSpawnerLogic.Count; i++)
      {
         m_turretSpawnerLogic[i].DisableTurret();
         m_turretSpawnerLogic[i].gameObject.SetActive(false);
      }

      //Move the mini cube towards the mini cube transform position
      m_miniCubeLogic.transform.parent = null;
      // Each step closes the same share of the remaining gap, so the cube slows as it nears. The
      // loop ends once it is within 1 unit, a squared distance of 1.
      while (Vector3.SqrMagnitude(m_miniCubeLogic.transform.position - m_miniCubeDestination.position) > 1f)
      {
         m_miniCubeLogic.transform.position
            = Vector3.Lerp(m_miniCubeLogic.transform.position, m_miniCubeDestination.position, Time.deltaTime);
         yield return new WaitForFixedUpdate();
      }

      m_player = Singleton<GameData>.Instance.Player;
      m_miniCubeLogic.SetTarget(m_player.transform);

      //Subscribe to player death event so we can show mission end screen.
      m_player.GetComponent<BaseDamageable>().DeathEvent += OnPlayerDeath;

      yield return null;
   }

   void OnPlayerDeath()
   {
      // Unsubscribed first, so the failure path runs only once even if the player's DeathEvent
      // fires again.
      m_player.GetComponent<BaseDamageable>().DeathEvent -= OnPlayerDeath;

      MissionLogic logic = MonoSingleton<MissionLogic>.Instance;
      // With no MissionLogic instance, the player's death changes nothing here.
      if (logic != null)
      {
         MissionData missionData = logic.MissionData;
         missionData.SetMissionStatus(MissionStatus.Fail);
         EventBus.Dispatch(MissionEvent.MISSION_OVER, missionData);
         logic.LeaveMission();
      }
   }

   void UpdatePhase1()
   {
      // This timer runs on every phase 1 frame, whatever the tentacles are doing.
      m_turretSpawnTimer += Time.deltaTime;
      if (m_turretSpawnTimer > MAX_TURRET_SPAWN_TIME)
      {
         SpawnTurrets();
         m_turretSpawnTimer = 0f;
      }

      //Timer to trigger the attack when cube is in slam mode.
      if (m_hyperCubeAttackState == HyperCubeAttackState.Slam)
      {
         // The timer counts only in Slam and is reset when it trips. Each slam stance therefore
         // lasts MAX_SLAM_TIME (10 s) before both tentacles are told to move to sweep.
         m_slamTimer += Time.deltaTime;
         if (m_slamTimer > MAX_SLAM_TIME)
         {
            m_hyperCubeAttackState = HyperCubeAttackState.Sweep;
            m_leftTentacle.SetTentacleBehaviour(TentacleBehaviour.TransitionToSweep);
            m_rightTentacle.SetTentacleBehaviour(TentacleBehaviour.TransitionToSweep);
            m_slamTimer = 0f;
         }
      }
   }

   void SpawnTurrets()
   {
      List<TurretSpawnerLogic> availableSpawners = new List<TurretSpawnerLogic>();
      for (int i = 0; i < m_turretSpawnerLogic.Count; i++)
      {
         if (!m_turretSpawnerLogic[i].HasTurret())
         {
            availableSpawners.Add(m_turretSpawnerLogic[i]);
         }
      }

      // With at most MAX_TURRETS free spawners, every free one is filled. Otherwise MAX_TURRETS
      // are picked at random: for example, 5 free spawners give 3 picks, each removed from the
      // list so it can't be picked twice.
      if (availableSpawners.Count <= MAX_TURRETS)
      {
         for (int i = 0; i < availableSpawners.Count; i++)
         {
            availableSpawners[i].SpawnTurret();
            m_numTurrets++;
         }
      }
      else
      {
         for (int i = 0; i < MAX_TURRETS; i++)
         {
            int randomIndex = Random.Range(0, availableSpawners.Count);
            availableSpawners[randomIndex].SpawnTurret();
            m_numTurrets++;
            availableSpawners.RemoveAt(randomIndex);
         }
      }
   }

   public void OnTransitionToSweepCompleted()
   {
      m_hyperCubeAttackState = HyperCubeAttackState.Sweep;
      // The left tentacle sweeps, then 5 s later the right one does, and a final 5 s wait ends the
      // coroutine.
      StartCoroutine(SWEEP_TENTACLES);
   }

   public void OnTransitionToSlamCompleted()
   {
      m_hyperCubeAttackState = HyperCubeAttackState.Slam;
   }

   IEnumerator SweepTentacles()
   {
      m_leftTentacle.TriggerSweepAttack();
      yield return new WaitForSeconds(MAX_SWEEP_TIME);
      m_rightTentacle.TriggerSweepAttack();
      yield return new WaitForSeconds(MAX_SWEEP_TIME);
   }

   public void OnSweepCompleted()
   {
      // After MAX_SWEEPS (2) reports, both tentacles reset their own counters and head back to
      // slam. OnTransitionToSlamCompleted then restores Slam, and the slam timer counts again.
      m_sweepCounter++;

      if (m_sweepCounter == MAX_SWEEPS)
      {
         m_leftTentacle.ResetSweepCounter();
         m_leftTentacle.SetTentacleBehaviour(TentacleBehaviour.TransitionToSlam);
         m_rightTentacle.ResetSweepCounter();
         m_rightTentacle.SetTentacleBehaviour(TentacleBehaviour.TransitionToSlam);
         m_sweepCounter = 0;
      }
   }
}

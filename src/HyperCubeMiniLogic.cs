/*
 * Runs the phase 2 mini cube. It idles until HyperCubeLogic hands it a target, then loops between
 * chasing the target on the NavMesh for 10 seconds and standing still for a 3-second barrage that
 * fires from every spawn point. SetTarget must come after Start, because it enables the agent that
 * Start fetched and switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HyperCubeMiniLogic : MonoBehaviour
{
   NavMeshAgent                        m_navMeshAgent;
   Transform                           m_target;
   [SerializeField] MiniTentaclePivotLogic m_miniTentaclePivotLogic;
   [SerializeField] RockSpawnerLogic       m_rockSpawnerLogic;
   [SerializeField] LayerMask              m_layerMask;
   [SerializeField] List<Transform>        m_projectileSpawns;
   [SerializeField] GameObject             m_projectile;
   float                        m_shotCooldown;
   [SerializeField] float                  m_maxShotCooldown = 0.15f;
   int                          m_damage = 10;
   float                        m_speed  = 15;
   float                        m_range  = 10;
   RangedWeaponImpactType       m_rangedWeaponImpactType;
   const float       MAX_SHOOT_PHASE_TIME                  = 10f;
   const float       MAX_BARRAGE_TIME                      = 3f;
   float                        m_shootPhaseTime            = MAX_SHOOT_PHASE_TIME;
   float                        m_barrageTime               = MAX_BARRAGE_TIME;
   HyperCubeMiniState           m_hyperCubeMiniState;

   void Start()
   {
      m_navMeshAgent         = GetComponent<NavMeshAgent>();
      // The agent stays off until SetTarget, so it doesn't drive the transform while
      // HyperCubeLogic moves the cube into place.
      m_navMeshAgent.enabled = false;
   }

   void Update()
   {
      if (!m_target)
      {
         return;
      }

      switch (m_hyperCubeMiniState)
      {
         case HyperCubeMiniState.Chase:
         {
            if (m_target)
            {
               SetDestination();
            }

            // This countdown runs while the agent is still travelling. At zero the agent stops,
            // the barrage begins, and the timer resets to the full 10 s.
            m_shootPhaseTime -= Time.deltaTime;
            if (m_shootPhaseTime <= 0)
            {
               m_hyperCubeMiniState = HyperCubeMiniState.Barrage;
               m_shootPhaseTime     = MAX_SHOOT_PHASE_TIME;
               m_navMeshAgent.isStopped = true;
            }
         }
            break;
         case HyperCubeMiniState.Barrage:
         {
            //Face Target
            transform.LookAt(new Vector3(m_target.position.x, transform.position.y, m_target.position.z));
            UpdateShootingLogics();

            m_barrageTime -= Time.deltaTime;
            if (m_barrageTime <= 0)
            {
               m_hyperCubeMiniState = HyperCubeMiniState.Chase;
               m_barrageTime        = MAX_BARRAGE_TIME;
               m_navMeshAgent.isStopped = false;
            }
         }
            break;
      }
   }

   public void SetTarget(Transform target)
   {
      m_target               = target;
      m_navMeshAgent.enabled = true;
      // Warp places the newly enabled agent at the cube's current position, wherever
      // HyperCubeLogic left it.
      m_navMeshAgent.Warp(transform.position);
      m_miniTentaclePivotLogic.gameObject.SetActive(true);
      m_rockSpawnerLogic.gameObject.SetActive(true);
   }

   void SetDestination()
   {
      m_navMeshAgent.isStopped = false;
      m_navMeshAgent.SetDestination(m_target.position);
   }

   void UpdateShootingLogics()
   {
      // The cooldown starts at 0, so the first barrage frame fires at once, then one volley every
      // m_maxShotCooldown (0.15 s). Any leftover cooldown carries into the next barrage.
      if (m_shotCooldown >= 0f)
      {
         m_shotCooldown -= Time.deltaTime;
         if (m_shotCooldown <= 0f)
         {
            Shoot();
            m_shotCooldown = m_maxShotCooldown;
         }
      }
   }

   public virtual void Shoot()
   {
      foreach (Transform projectileSpawn in m_projectileSpawns)
      {
         // Each volley fires one projectile per spawn point, all along the cube's facing, with
         // damage 10, speed 15 and range 10.
         ProjectileLogic projectile = Instantiate(m_projectile, projectileSpawn.position, transform.rotation)
            .GetComponent<ProjectileLogic>();
         if (projectile)
         {
            projectile.Setup(gameObject, m_damage, m_damage, m_speed, m_range, m_layerMask, m_rangedWeaponImpactType);
         }
      }
   }
}

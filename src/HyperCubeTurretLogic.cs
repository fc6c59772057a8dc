/*
 * Phase 1 turret. It targets the player taken from GameData, swings its head toward that target
 * and fires a volley from each spawn point every 0.25 s. Start sets its health to 50. On death it
 * reports to the scene's HyperCubeLogic and hides itself. If its target is gone, it searches
 * nearby for a player-tagged collider instead of shooting.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Game.AI;
using UnityEngine;

public class HyperCubeTurretLogic : MonoBehaviour
{
  const float TURRET_HEAD_ROTATION_SPEED = 6f;
  [SerializeField] float    m_attackRange = 10;

  [SerializeField] GameObject    m_turretHead;
  [SerializeField] GameObject    m_turretTarget;
  [SerializeField] LayerMask     m_layerMask;
  [SerializeField] List<Transform> m_projectileSpawns;
  [SerializeField] GameObject    m_projectile;

  float                          m_shotCooldown;
  int                            m_damage               = 10;
  float                          m_speed                = 7;
  float                          m_range                = 10;
  [SerializeField] float         m_maxShotCooldown = 0.25f;
  RangedWeaponImpactType         m_rangedWeaponImpactType;
  HyperCubeLogic                 m_hyperCubeLogic;
  bool                           m_isAlive = true;
  const int                      MAX_TURRET_HEALTH = 50;

  public bool IsAlive => m_isAlive;

  void Start()
  {
    m_hyperCubeLogic = FindObjectOfType<HyperCubeLogic>();

    BaseDamageable damagable = GetComponent<BaseDamageable>();
    damagable.Health       = MAX_TURRET_HEALTH;
    damagable.DeathEvent   += () =>
    {
      m_isAlive             = false;
      // This keeps HyperCubeLogic.NumTurrets in step, and the eye opens when that count reaches 0.
      m_hyperCubeLogic.OnTurretDestroyed();
      gameObject.SetActive(false);
    };

    m_turretTarget = Singleton<GameData>.Instance.Player;
  }

  void Update()
  {
    // Unity's == null is also true for a destroyed object. A search uses up the whole frame, so
    // aiming and shooting resume on the next one.
    if (m_turretTarget == null)
    {
      AcquireTarget();
      return;
    }

    RotateTurretHead();
    UpdateShootingLogics();
  }

   void UpdateShootingLogics()
   {
      // The cooldown starts at 0, so the first Update with a target fires at once. At 60 fps the
      // next volley follows about 15 frames later.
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
         ProjectileLogic projectile = Instantiate(m_projectile, projectileSpawn.position, m_turretHead.transform.rotation)
            .GetComponent<ProjectileLogic>();
         if (projectile)
         {
            projectile.Setup(gameObject, m_damage, m_damage, m_speed, m_range, m_layerMask, m_rangedWeaponImpactType);
         }
      }
   }

   public virtual void AcquireTarget()
   {
      //Filter Player Tag
      var colliders = Physics.OverlapSphere(transform.position, m_attackRange, m_layerMask).Where(x => x.gameObject.tag == "Player")
                             .ToArray();
      if (colliders.Length == 0)
      {
        return;
      }

      // The loop keeps the nearest collider by straight-line distance, taking the first as the
      // starting best, so a tie keeps the earlier one.
      Collider closest = null;
      float closestDistFromEnemy = 0f;

      for (int i = 0; i < colliders.Length; i++)
      {
        float distFromEnemy = Vector3.Distance(transform.position, colliders[i].transform.position);
        if (i == 0)
        {
          closestDistFromEnemy = distFromEnemy;
          closest = colliders[i];
        }
        else
        {
          if (distFromEnemy < closestDistFromEnemy)
          {
            closestDistFromEnemy = distFromEnemy;
            closest = colliders[i];
          }
        }
      }

      SetTarget(closest.gameObject);
   }

   void SetTarget(GameObject target)
   {
      m_turretTarget   = target;
   }

  void RotateTurretHead()
  {
    Vector3 dir = m_turretTarget.transform.position - m_turretHead.transform.position;
    // Raising the aim vector by 1 tilts the head slightly above the target's position.
    dir.y       += 1;
    Quaternion rotation = Quaternion.LookRotation(dir);
    // With t = deltaTime × 6 (0.1 at 60 fps), each frame closes that share of the remaining angle.
    m_turretHead.transform.rotation = Quaternion.Slerp(m_turretHead.transform.rotation, rotation, Time.deltaTime * TURRET_HEAD_ROTATION_SPEED);
  }

}

/*
 * Fires an instant hit-scan shot and applies its damage, impact effects and ray visuals in the
 * frame it is enabled. Init aims the ray from the parent transform, and Enable does all the work.
 * Enable first checks colliders right at the muzzle, then casts along the ray and hands each hit,
 * nearest first, to HandleCollision, stopping once a hit marks the ray for destruction. If nothing
 * stops it, the ray ends at Config.Distance. Every Ray shares the static NON_ALLOC_RESULTS buffer,
 * so its contents are only valid until the next cast.
 */
using System;
using System.Collections.Generic;
using Cinemachine.Utility;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.VFX;
using General.DataStructures;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Rays
{
  /// <summary>
  /// Orders raycast hits by ascending distance so that Array.Sort puts the nearest hit first.
  /// </summary>
  public struct RayDistanceComparer : IComparer<RaycastHit>
  {
    public int Compare(RaycastHit a, RaycastHit b)
    {
      return a.distance.CompareTo(b.distance);
    }
  }

  public class Ray : CollisionDamageSource<RayBulletConfig>, IShotGroupingBullet
  {
    private static readonly RayDistanceComparer DISTANCE_COMPARER = new();
    /// <summary>
    /// The buffer holds 32 entries, so a cast that touches more colliders than that reports only 32
    /// of them.
    /// </summary>
    private static readonly RaycastHit[] NON_ALLOC_RESULTS = new RaycastHit[32];

    /// <summary>
    /// Holds each damageable this ray has already accepted, so a target with several mapped
    /// colliders is hit at most once per ray.
    /// </summary>
    private HashSet<BaseDamageable> m_hits = new();
    /// <summary>
    /// Counts HIT results only; it is compared against Config.MaxCollisionsCount to decide when the
    /// ray stops.
    /// </summary>
    private int m_collisionCount;

    public float XAccumulation { get; set; }
    public float YAccumulation { get; set; }

    public override void Init()
    {
      Vector3 forward = ParentTransform.forward;
      // Unless full rotation is allowed, the aim is flattened onto the horizontal plane and
      // renormalized, so the ray only turns around the up axis.
      forward = Config.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;

      transform.position = ParentTransform.position;
      // The accumulated X/Y spread values are folded into the final rotation, so Init must run
      // after they are assigned.
      transform.rotation = ProxyBulletConfig.GetAccumulatedRotation(XAccumulation, YAccumulation, forward);
    }

    public override void Enable()
    {
      base.Enable();

      // The pose is captured after base.Enable and before any hit handling, and the later VFX and
      // the fallback end point use these values.
      Vector3 position = transform.position;
      Vector3 forward = transform.forward;
      Quaternion rotation = transform.rotation;

      // A single lock check gates both the shoot sound and the muzzle effect.
      bool canPlayVfx = BaseLock<VfxLock, VfxFilter>.IsNotLocked(VfxFilter.ENABLE, this);

      if (canPlayVfx && Config.ShootEvent.IsValid())
      {
        CombatSounds.PostPlayEvent(Config.ShootEvent, gameObject);
      }

      if (canPlayVfx && Config.EnableEffect)
      {
        // The muzzle effect is parented to ParentTransform so it follows the shooter, and it is
        // destroyed after EnableEffectLifeTime.
        var effect = Instantiate(Config.EnableEffect, ParentTransform.position, ParentTransform.rotation,
          ParentTransform);

        effect.Play();

        Destroy(effect.gameObject, Config.EnableEffectLifeTime);
      }

      // A very short sphere cast at the muzzle catches colliders right at the barrel before the
      // main ray runs. EnableHandleHit treats those hits as impacts at the ray's own position.
      int length = Physics.SphereCastNonAlloc(ParentTransform.position, 0.01f, ParentTransform.forward,
        NON_ALLOC_RESULTS, 0.01f, LayerMask);
      bool handledHit = HandleCollision(length, EnableHandleHit);

      if (handledHit)
      {
        return;
      }

      length = Physics.RaycastNonAlloc(position, forward,
        NON_ALLOC_RESULTS, Config.Distance, LayerMask);

      // RaycastNonAlloc returns hits in no guaranteed order, so they are sorted first. This lets
      // the loop stop at the nearest hit that ends the ray.
      Array.Sort(NON_ALLOC_RESULTS, 0, length, DISTANCE_COMPARER);
      handledHit = HandleCollision(length, DefaultHandleHit);

      if (handledHit)
      {
        return;
      }

      // The ray missed, or passed through without being stopped. Its end point is the full
      // configured distance along the captured forward.
      Vector3 point = position + forward * Config.Distance;

      if (Config.OutOfRangeDealTo)
      {
        DamageDealer.DealTo(this, point);
        Impact(point);
      }

      EnableRayVfx(position, rotation, point);
      Destroy();
    }

    /// <summary>
    /// Routes a hit through the collider-based HandleCollision, which may set RequiresDestroy.
    /// Returning true makes HandleCollision(int, Func) stop scanning the remaining hits.
    /// </summary>
    private bool HandleHit(RaycastHit hit, Vector3 point)
    {
      HandleCollision(hit.collider, point);

      if (!RequiresDestroy)
      {
        return false;
      }

      Transform t = transform;
      EnableRayVfx(t.position, t.rotation, point);
      Destroy();

      return true;
    }

    private bool EnableHandleHit(RaycastHit hit)
    {
      return HandleHit(hit, transform.position);
    }

    private bool DefaultHandleHit(RaycastHit hit)
    {
      return HandleHit(hit, hit.point);
    }

    /// <summary>
    /// Walks the first length buffered hits in array order and returns true as soon as the callback
    /// reports that the ray was destroyed.
    /// </summary>
    private bool HandleCollision(int length, Func<RaycastHit, bool> handleHit)
    {
      for (int i = 0; i < length; i++)
      {
        RaycastHit hit = NON_ALLOC_RESULTS[i];
        bool hasHit = handleHit(hit);

        if (hasHit)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The VFX is given the start pose and the end point, so it can span from the muzzle to the
    /// hit. A missing RayVfx is a no-op.
    /// </summary>
    private void EnableRayVfx(Vector3 position, Quaternion rotation, Vector3 hitPosition)
    {
      if (!Config.RayVfx)
      {
        return;
      }

      var rayVfx = Instantiate(Config.RayVfx, position, rotation);

      rayVfx.Enable(hitPosition);
    }

    public override void Destroy()
    {
      Destroy(gameObject);
    }

    private void Impact(Vector3 position)
    {
      var effect = Instantiate(Config.ImpactEffect, position, transform.rotation);

      effect.Play();

      Destroy(effect.gameObject, Config.EnableEffectLifeTime);
    }

    /// <summary>
    /// The damageable is recorded in m_hits before the hit is attempted, so a later BLOCKED or
    /// IGNORE result still uses up that target. A collider with no mapped damageable is always
    /// allowed.
    /// </summary>
    private bool CanHit(Collider collider)
    {
      if (m_collisionCount == Config.MaxCollisionsCount)
      {
        return false;
      }

      return !Map<Collider, BaseDamageable>.Contains(collider) ||
             m_hits.Add(Map<Collider, BaseDamageable>.Get(collider));
    }

    protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
    {
      if (!CanHit(collider))
      {
        return;
      }

      BaseDamageDealer.Result result = DamageDealer.TryDealTo(collider, this, collisionPoint);

      switch (result)
      {
        // A SUCCESS result ends the ray at once, whatever the collision count.
        case BaseDamageDealer.Result.SUCCESS:
        {
          Impact(collisionPoint);
          RequiresDestroy = true;

          return;
        }

        // These results leave no impact and do not count against MaxCollisionsCount, so the ray
        // keeps scanning further hits.
        case BaseDamageDealer.Result.COMBAT_DISABLE:
        case BaseDamageDealer.Result.BLOCKED:
        case BaseDamageDealer.Result.IGNORE:
        case BaseDamageDealer.Result.DEAD:
        {
          return;
        }

        case BaseDamageDealer.Result.HIT:
        default:
        {
          Impact(collisionPoint);

          m_collisionCount++;
          // For example, with MaxCollisionsCount 3, the first two HIT results let the ray continue
          // and the third marks it for destruction.
          RequiresDestroy = m_collisionCount >= Config.MaxCollisionsCount;

          return;
        }
      }
    }
  }
}

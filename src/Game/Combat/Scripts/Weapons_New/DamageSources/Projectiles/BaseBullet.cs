/*
 * Moves a bullet by raycasts instead of physics contacts. Init places it at the parent transform
 * with the grouping rotation. Enable checks for anything already touching the muzzle, and Update
 * moves it one ray-checked step per frame. Hits from both queries pass through one HandleCollision
 * loop, which deals damage through DamageDealer, calls the subclass Impact hook and destroys the
 * bullet once RequiresDestroy is set. The collider stays disabled and the contact callbacks are
 * emptied, so only these queries find hits.
 */
using Cinemachine.Utility;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.DamageSources.Rays;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   public abstract class BaseBullet<T> : ColliderDamageSource<T>, IShotGroupingBullet where T : ProxyBulletConfig {
      private static readonly RayDistanceComparer DISTANCE_COMPARER = new RayDistanceComparer();

      /// <summary>
      /// Hit buffer shared by Enable and Move of every bullet with the same T. A query keeps at
      /// most 32 hits, and callers read only the returned count.
      /// </summary>
      protected static readonly RaycastHit[] NON_ALLOC_RESULTS = new RaycastHit[32];

      private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();

      protected int m_collisionCount;
      private float m_lifeTime;
      private Vector3 m_startPosition;

      public float XAccumulation { get; set; }

      public float YAccumulation { get; set; }

      public override void Init() {
         base.Init();
         RequiresDestroy = false;
         m_lifeTime = 0.0f;
         m_collisionCount = 0;
         m_hits.Clear();
         Vector3 position = ParentTransform.position;
         Vector3 forward = ParentTransform.forward;
         // Without AllowXyzRotation the forward is flattened onto the horizontal plane, so the
         // bullet flies level even when the muzzle pitches.
         forward = Config.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;
         transform.position = position;
         transform.rotation = ProxyBulletConfig.GetAccumulatedRotation(XAccumulation, YAccumulation, forward);
         m_startPosition = position;
         Collider.enabled = false;
      }

      public override void Enable() {
         base.Enable();
         Collider.enabled = false;
         // A 0.01 sphere swept 0.01 units catches colliders already overlapping the muzzle, which
         // a ray starting inside them would not report.
         int result = Physics.SphereCastNonAlloc(ParentTransform.position, 0.01f, ParentTransform.forward, NON_ALLOC_RESULTS, 0.01f, LayerMask);
         HandleCollision(result, EnableHandleHit);
      }

      protected override void OnTriggerEnter(Collider other) { }

      protected override void OnCollisionEnter(Collision other) { }

      private void Move() {
         // Step length is the curve value at the current lifetime, times Speed, times deltaTime.
         // For example, curve 1, Speed 20 and deltaTime 0.02 give 0.4 units.
         float eval = Config.SpeedOverTimeCurve.Evaluate(m_lifeTime) * Config.Speed;
         float speed = Time.deltaTime * eval;
         Transform trans = transform;
         Vector3 from = trans.position;
         Vector3 toward = trans.forward;
         Vector3 to = from;
         to += toward * speed;
         Vector3 displacement = to - from;
         int result = Physics.RaycastNonAlloc(from, toward, NON_ALLOC_RESULTS, displacement.magnitude, LayerMask);
         // Sorting by distance resolves the nearest hit first, so a destroying hit stops the
         // bullet at the closest surface.
         Array.Sort(NON_ALLOC_RESULTS, 0, result, DISTANCE_COMPARER);

         if (HandleCollision(result, DefaultHandleHit)) {
            return;
         }

         trans.position = to;

         if ((m_startPosition - to).sqrMagnitude < Config.SqrDistance) {
            return;
         }

         if (Config.OutOfRangeDealTo) {
            DamageDealer.DealTo(Collider, this, trans.position);
            Impact(Collider);
         }

         Destroy();
      }

      private bool CanHit(Collider collider) {
         if (m_collisionCount == Config.MaxCollisionsCount) {
            return false;
         }

         // Nothing is hit once the count reaches the cap. Colliders with no mapped damageable
         // always pass. A mapped damageable passes only the first time, because HashSet.Add
         // returns false once it is recorded, even if that first attempt dealt no damage.
         return !Map<Collider, BaseDamageable>.Contains(collider) || m_hits.Add(Map<Collider, BaseDamageable>.Get(collider));
      }

      protected override void HandleCollision(Collider collider, Vector3 collisionPoint) {
         if (!CanHit(collider)) {
            return;
         }

         // WENT_WITHOUT_DAMAGE and EXECUTED end the bullet without counting. Blocked results leave
         // it flying with no impact. Any other result counts one collision, so a cap of 3 lets the
         // bullet pass through two targets and stop on the third.
         switch (DamageDealer.TryDealTo(collider, this, collisionPoint)) {
            case BaseDamageDealer.Result.WENT_WITHOUT_DAMAGE:
            case BaseDamageDealer.Result.EXECUTED:
               Impact(collider);
               RequiresDestroy = true;
               return;

            case BaseDamageDealer.Result.CANNOT_DAMAGE:
            case BaseDamageDealer.Result.IMMUNITY:
            case BaseDamageDealer.Result.ON_COOLDOWN:
            case BaseDamageDealer.Result.CONDITIONS_NOT_MET:
               return;
         }

         Impact(collider);
         m_collisionCount++;
         RequiresDestroy = m_collisionCount >= Config.MaxCollisionsCount;
      }

      protected abstract void Impact(Collider collider);

      /// <summary>
      /// Returns true only when the hit set RequiresDestroy, after moving the bullet to the given
      /// point; that return stops the caller's loop.
      /// </summary>
      private bool HandleHit(RaycastHit hit, Vector3 point) {
         HandleCollision(hit.collider, point);

         if (!RequiresDestroy) {
            return false;
         }

         transform.position = point;
         Destroy();
         return true;
      }

      private bool EnableHandleHit(RaycastHit hit) {
         return HandleHit(hit, transform.position);
      }

      private bool DefaultHandleHit(RaycastHit hit) {
         return HandleHit(hit, hit.point);
      }

      private bool HandleCollision(int length, Func<RaycastHit, bool> handleHit) {
         for (int i = 0; i < length; i++) {
            RaycastHit h = NON_ALLOC_RESULTS[i];

            if (handleHit(h)) {
               return true;
            }
         }

         return false;
      }

      private void Update() {
         Move();
         // Lifetime advances after moving, so the first frame samples the speed curve at 0.
         m_lifeTime += Time.deltaTime;
      }

      public override void Destroy() {
         Destroy(gameObject);
      }
   }
}

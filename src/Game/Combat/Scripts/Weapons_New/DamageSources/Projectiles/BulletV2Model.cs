/*
 * Pooled bullet object that moves itself each frame and reports to subscribers instead of dealing
 * damage itself. Init must run first to load BulletData and reset counters; after that, Update
 * calls Handle and raises UpdateEvent. Handle can steer toward a target, sweeps a sphere along
 * this frame's step, and on a hit asks CollisionEvent for the new collision count. Reaching the
 * cap or MaxDistance releases the bullet: its per-flight subscribers are cleared, then
 * DestroyEvent and ReleaseEvent are raised.
 */
using Cinemachine.Utility;
using Oblelin.Game.AI;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   public class BulletV2Model : BulletModel, IBulletV2Model, IReleasable<BulletV2Model> {
      private const int MAX_COLLISION_COUNT = 1;

      private static readonly AngleComparer ANGLE_COMPARER = new AngleComparer();

      /// <summary>
      /// Shared by all bullets and sized by MAX_COLLISION_COUNT; Handle reads only its first
      /// result.
      /// </summary>
      private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);

      /// <summary>
      /// Shared homing buffer, cleared at both exits of Guide so that no results carry over to the
      /// next bullet.
      /// </summary>
      private static readonly NonAllocRaycast GUIDE_NON_ALLOC_RAYCAST = new NonAllocRaycast(128);

      private static readonly Vector3 GUIDE_OFFSET = Vector3.up;

      private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();

      private float m_distance;

      private Vector3 m_velocity;

      private BulletData m_data;

      private List<Data> m_guides = new List<Data>();

      public event Action<BulletV2Model> ReleaseEvent;

      public event Action<IBulletV2Model> UpdateEvent;

      public event Action<IBulletV2Model, Vector3> OutOfRangeEvent;

      /// <summary>
      /// Each handler returns the bullet's new collision count; with several handlers, C# keeps
      /// only the last handler's value.
      /// </summary>
      public event Func<IBulletV2Model, Collider, Vector3, int> CollisionEvent;

      public event Action<IBulletV2Model> DestroyEvent;

      public MapNullable<BaseCharacterLogic> Owner { get; set; }

      public LayerMask LayerMask { get; set; }

      public TargetBitMask TargetMask { get; set; }

      public float CollisionRadius { get; set; }

      public int CollisionCount { get; private set; }

      public Vector3 StartPosition { get; private set; }

      public Vector3 HeadPosition { get; private set; }

      public Transform Transform => transform;

      public GameObject GameObject => gameObject;

      public Vector3 Forward => transform.forward;

      private void Guide() {
         Transform trans = transform;
         Vector3 begin = trans.position;
         GUIDE_NON_ALLOC_RAYCAST.SphereOverlap(begin, m_data.TrackingRadius, LayerMask & m_data.AllowedLayers);

         if (GUIDE_NON_ALLOC_RAYCAST.Empty) {
            GUIDE_NON_ALLOC_RAYCAST.Clear();
            return;
         }

         GUIDE_NON_ALLOC_RAYCAST.Sort();

         int count = GUIDE_NON_ALLOC_RAYCAST.Count;
         Vector3 front = trans.forward;

         for (int i = 0; i < count; i++) {
            NonAllocRaycast.Data data = GUIDE_NON_ALLOC_RAYCAST.Results[i];

            if (!Oblelin.Game.AI.CollisionUtils.IsValidLayer(LayerMask, data.Collider.gameObject.layer)) {
               continue;
            }

            if (!Map<Collider, BaseDamageable>.TryGetValue(data.Collider, out BaseDamageable damageable)) {
               continue;
            }

            if (damageable.IsDead) {
               continue;
            }

            Vector3 targetPosition = damageable.transform.position + GUIDE_OFFSET;
            Vector3 toTargetDisplacement = targetPosition - begin;
            Vector3 toTargetDirection = toTargetDisplacement.normalized;
            float angle = Vector3.Angle(front, toTargetDirection);

            if (angle > m_data.TrackingHalfAngle) {
               continue;
            }

            m_guides.Add(new Data {
               Angle = angle,
               Position = targetPosition,
               Direction = toTargetDirection,
            });
         }

         if (m_guides.Count > 0) {
            m_guides.Sort(ANGLE_COMPARER);
            float angle = m_guides[0].Angle;
            Vector3 targetDirection = m_guides[0].Direction;
            float deltaThetaAngle = m_data.AngularDisplacement * Time.deltaTime;
            // The lerp fraction is this frame's turn budget divided by the remaining angle. For
            // example, 90 degrees per second at deltaTime 0.02 gives a budget of 1.8; a target 30
            // degrees away gives 0.06, which turns the bullet about 1.8 degrees. Quaternion.Lerp
            // clamps the fraction at 1, so a target within the budget, or straight ahead, is faced
            // at once.
            float lerp = angle > 0.0f ? deltaThetaAngle / angle : 1.0f;
            Quaternion begDir = Quaternion.LookRotation(front);
            Quaternion toDir = Quaternion.LookRotation(targetDirection);
            trans.rotation = Quaternion.Lerp(begDir, toDir, lerp);
            m_guides.Clear();
         }

         GUIDE_NON_ALLOC_RAYCAST.Clear();
      }

      private void Handle() {
         void Move(Vector3 offset) {
            transform.position += offset;
         }

         // Clears only the per-flight subscribers before notifying, so the UpdateEvent raised
         // later this frame does nothing. Destroy and Release listeners are kept.
         void Release() {
            UpdateEvent = null;
            OutOfRangeEvent = null;
            CollisionEvent = null;
            DestroyEvent?.Invoke(this);
            ReleaseEvent?.Invoke(this);
         }

         if (m_data.IsGuided) {
            Guide();
         }

         Transform trans = transform;
         Vector3 front = trans.forward;
         Vector3 position = trans.position;
         // Samples the curve at the fraction of MaxDistance already travelled; for example, 6 of
         // 12 units samples it at 0.5.
         float speedFactor = m_data.SpeedFactorCurve.Evaluate(m_distance / m_data.MaxDistance);
         m_velocity = front * (m_data.Speed * speedFactor * Time.deltaTime);
         float begDist = m_velocity.magnitude;
         // The overlap catches colliders already touching the sphere, and the sweep catches those
         // ahead within this frame's step.
         NON_ALLOC_RAYCAST.SphereOverlap(position, CollisionRadius, LayerMask);
         NON_ALLOC_RAYCAST.SphereCast(position, front, CollisionRadius, begDist, LayerMask);

         if (NON_ALLOC_RAYCAST.NotEmpty) {
            Collider collider = NON_ALLOC_RAYCAST.Results[0].Collider;
            Vector3 collisionPoint = NON_ALLOC_RAYCAST.Results[0].Point;
            NON_ALLOC_RAYCAST.Clear();
            Vector3 displacement = collisionPoint - position;
            Vector3 front1 = transform.forward;
            // Projects the hit onto the flight line. For example, a bullet at the origin facing +z
            // that hits at (0.3, 0, 2) gets offset (0, 0, 2), so the reported point and the stop
            // position stay on the path.
            Vector3 offset = Vector3.Dot(displacement, front1) * front1;

            if (CanHit(collider) && CollisionEvent != null) {
               CollisionCount = CollisionEvent(this, collider, position + offset);
            }

            // Below the cap the bullet moves its full step and passes through the target.
            if (CollisionCount >= m_data.MaxCollisionsCount) {
               Move(offset);
               HeadPosition = trans.position;
               Release();
               return;
            }
         }

         Move(m_velocity);
         HeadPosition = trans.position;
         m_distance += begDist;

         // Checked after moving, so the bullet can end up to one step past MaxDistance when it
         // reports its position.
         if (m_distance >= m_data.MaxDistance) {
            OutOfRangeEvent?.Invoke(this, transform.position);
            Release();
         }
      }

      private void Update() {
         Handle();
         UpdateEvent?.Invoke(this);
      }

      public void Init(BulletV2Config config) {
         m_hits.Clear();
         // The data must be a BulletData; any other subclass leaves m_data null, and the next line
         // then throws.
         m_data = config.Data as BulletData;
         m_distance = 0f;
         CollisionCount = 0;
         CollisionRadius = m_data.CollisionRadius;
         StartPosition = transform.position;
         HeadPosition = StartPosition;
      }

      private bool CanHit(Collider c) {
         // Nothing is hit after the cap. Each damageable is hit at most once per flight, because
         // it is recorded here even when no handler counts the hit.
         if (CollisionCount == m_data.MaxCollisionsCount) {
            return false;
         }

         return !Map<Collider, BaseDamageable>.Contains(c) || m_hits.Add(Map<Collider, BaseDamageable>.Get(c));
      }

      private struct Data {
         public float Angle { get; set; }

         public Vector3 Position { get; set; }

         public Vector3 Direction { get; set; }
      }

      private struct AngleComparer : IComparer<Data> {
         public int Compare(Data a, Data b) {
            return a.Angle.CompareTo(b.Angle);
         }
      }
   }
}

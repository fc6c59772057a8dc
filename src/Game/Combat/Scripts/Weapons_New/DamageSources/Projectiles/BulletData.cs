/*
 * Settings for the V2 bullet model: speed and a speed curve, optional homing toward targets inside
 * a cone, allowed target layers, trigger configs and pool access for the model. The speed curve is
 * sampled by the fraction of range travelled, so its default constant of 1 over 0 to 1 keeps full
 * speed for the whole flight.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using General.DataStructures;
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [Serializable]
   public class BulletData : BaseBulletData<BulletV2ModelNullable> {
      [SerializeField, Min(0.1f)]
      private float m_speed = 1f;

      [SerializeField]
      private AnimationCurve m_speedFactorCurve = AnimationCurve.Constant(0f, 1f, 1f);

      [SerializeField]
      private bool m_isGuided;

      [SerializeField, Min(0.0f)]
      private float m_trackingRadius = 5f;

      [SerializeField, Range(0.0f, 360f)]
      private float m_trackingAngle = 90f;

      /// <summary>
      /// Homing turn rate in degrees per second; BulletV2Model multiplies it by deltaTime to get
      /// each frame's turn budget.
      /// </summary>
      [SerializeField, Min(0f)]
      private float m_angularDisplacement = 90f;

      /// <summary>
      /// Homing ignores targets whose direction is more than this many degrees off the bullet's
      /// forward.
      /// </summary>
      [SerializeField]
      private float m_trackingHalfAngle = 45f;

      [SerializeField]
      private LayerMask m_allowedLayers;

      [SerializeField]
      private TriggerConfig[] m_triggerConfigs = new TriggerConfig[0];

      public LayerMask AllowedLayers => m_allowedLayers;

      public float Speed => m_speed;

      public AnimationCurve SpeedFactorCurve => m_speedFactorCurve;

      public bool IsGuided => m_isGuided;

      public float TrackingRadius => m_trackingRadius;

      public float TrackingAngle => m_trackingAngle;

      public float TrackingHalfAngle => m_trackingHalfAngle;

      public float AngularDisplacement => m_angularDisplacement;

      public TriggerConfig[] TriggerConfigs => m_triggerConfigs;

      public override IBulletV2Model PopModel() {
         // Takes the pool keyed by the model prefab and pops one instance from it.
         return BehaviourPool<BulletV2Model, BulletV2Pool>.Get(Model.Value).Pop();
      }

      public override void PopulateModel() {
         BehaviourPool<BulletV2Model, BulletV2Pool>.Populate(Model, Model.Population);
      }

      public override void OnBeforeSerialize() {
         base.OnBeforeSerialize();
         // Reset on every serialization, so the saved mask is always the Companion and Enemy
         // layers.
         m_allowedLayers = LayerMask.GetMask("Companion", "Enemy");
      }
   }
}

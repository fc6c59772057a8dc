/*
 * Holds the inspector settings that every bullet kind shares: range, collision radius and cap,
 * repeat and instance counts, effects and sounds for spawn, range end and collision, grouping
 * data, and optional extra damage configs. Subclasses supply pooled models through PopModel and
 * PopulateModel. Callers get read-only properties, and the Min attributes bound values only in the
 * inspector.
 */
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [Serializable]
   public abstract class BaseBulletData : ISerializationCallbackReceiver {
      /// <summary>
      /// BulletV2Model divides the distance it has travelled by this value to sample its speed
      /// curve, and releases the bullet once the distance reaches it.
      /// </summary>
      [SerializeField, Min(0.0f)]
      private float m_maxDistance = 1.0f;

      [SerializeField, Min(0.1f)]
      private float m_collisionRadius = 0.5f;

      /// <summary>
      /// When the collision count reaches this value the bullet ends, so the default of 1 stops it
      /// at the first counted hit.
      /// </summary>
      [SerializeField, Min(1.0f)]
      private int m_maxCollisionsCount = 1;

      [SerializeField, Min(1.0f)]
      private int m_repeatsCount = 1;

      [SerializeField, Min(1.0f)]
      private int m_instancesCount = 1;

      [SerializeField, Min(0.0f)]
      private float m_repeatsDelay;

      [SerializeField]
      private bool m_allowXyzRotation;

      [SerializeField]
      private bool m_outOfRangeDealTo;

      [SerializeField]
      private SelfManagedVfxNullable m_spawnVisualEffect;

      [SerializeField]
      private SelfManagedVfxNullable m_outOfRangeVisualEffect;

      [SerializeField]
      private SelfManagedVfxNullable m_collisionVisualEffect;

      [SerializeField]
      private SoundEvent m_spawnEvent;

      [SerializeField]
      private SoundEvent m_attachedEvent;

      [SerializeField]
      private SoundEvent m_outOfRangeEvent;

      [SerializeField]
      private SoundEvent m_collisionEvent;

      [SerializeField]
      private GroupingData m_groupingData;

      [SerializeField]
      private BaseDamageSourceConfigNullable m_extraDamageSourceConfig;

      [SerializeField]
      private BaseDamageDealerConfigNullable m_extraDamageDealerConfig;

      public GroupingData GroupingData => m_groupingData;

      public float MaxDistance => m_maxDistance;

      public int RepeatsCount => m_repeatsCount;

      public int InstancesCount => m_instancesCount;

      public float RepeatsDelay => m_repeatsDelay;

      public SelfManagedVfxNullable SpawnVisualEffect => m_spawnVisualEffect;

      public SelfManagedVfxNullable OutOfRangeVisualEffect => m_outOfRangeVisualEffect;

      public SelfManagedVfxNullable CollisionVisualEffect => m_collisionVisualEffect;

      public SoundEvent SpawnEvent => m_spawnEvent;

      public SoundEvent AttachedEvent => m_attachedEvent;

      public SoundEvent OutOfRangeEvent => m_outOfRangeEvent;

      public SoundEvent CollisionEvent => m_collisionEvent;

      public bool AllowXyzRotation => m_allowXyzRotation;

      public float CollisionRadius => m_collisionRadius;

      public int MaxCollisionsCount => m_maxCollisionsCount;

      public bool OutOfRangeDealTo => m_outOfRangeDealTo;

      public BaseDamageSourceConfigNullable ExtraDamageSourceConfig => m_extraDamageSourceConfig;

      public BaseDamageDealerConfigNullable ExtraDamageDealerConfig => m_extraDamageDealerConfig;

      /// <summary>
      /// Returns a model instance taken from a pool; PopulateModel is the matching call that fills
      /// that pool.
      /// </summary>
      public abstract IBulletV2Model PopModel();

      public abstract void PopulateModel();

      /// <summary>
      /// Virtual so that subclasses can adjust fields before Unity serializes them, as BulletData
      /// does. The after-deserialize callback cannot be overridden here.
      /// </summary>
      public virtual void OnBeforeSerialize() { }

      public void OnAfterDeserialize() { }
   }

   [Serializable]
   public abstract class BaseBulletData<T> : BaseBulletData {
      [SerializeField]
      private T m_model;

      public T Model => m_model;
   }
}

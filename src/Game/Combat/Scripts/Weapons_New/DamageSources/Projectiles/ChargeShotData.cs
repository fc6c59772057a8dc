/*
 * Inspector settings for a charged shot: the charge time, the damage dealer and damage source
 * configs to use, sounds for the start and end of the charge, and a user-managed visual effect.
 * Callers get read-only properties, and the serialization callbacks do nothing.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [Serializable]
   public class ChargeShotData : ISerializationCallbackReceiver {
      /// <summary>
      /// Min keeps the charge time non-negative in the inspector.
      /// </summary>
      [SerializeField, Min(0.0f)]
      private float m_chargeTime;

      [SerializeField]
      private BaseDamageDealerConfig m_damageDealerConfig;

      [SerializeField]
      private BaseDamageSourceConfig m_damageSourceConfig;

      [SerializeField]
      private SoundEvent m_startEvent;

      [SerializeField]
      private SoundEvent m_endEvent;

      [SerializeField]
      private UserManagedVfxNullable m_visualEffect;

      public UserManagedVfxNullable VisualEffect => m_visualEffect;

      public SoundEvent StartEvent => m_startEvent;

      public SoundEvent EndEvent => m_endEvent;

      public float ChargeTime => m_chargeTime;

      public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

      public BaseDamageSourceConfig DamageSourceConfig => m_damageSourceConfig;

      public void OnBeforeSerialize() { }

      public void OnAfterDeserialize() { }
   }
}

/*
 * Bullet asset that creates Bullet components and holds their effects and sounds. Surface impact
 * sounds are authored as a tag-sound array. Both serialization callbacks copy that array into a
 * tag-keyed dictionary, so Impacts matches the array after loading or editing.
 */
using AK.Wwise;
using Oblelin.Game.General;
using Oblelin.Game.Sound;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [CreateAssetMenu(fileName = "BulletConfig", menuName = "Weapons/DamageSources/Projectiles/BulletConfig")]
   public class BulletConfig : ProxyBulletConfig {
      [SerializeField]
      private VisualEffect m_enableEffect;

      [SerializeField]
      private VFXPlayer m_impactVFX;

      [SerializeField]
      private float m_enableEffectLifeTime = 0.5f;

      [SerializeField]
      private float m_impactEffectLifeTime = 1.0f;

      [SerializeField]
      private AK.Wwise.Event m_hitEvent;

      [SerializeField]
      private WwiseTagSound[] m_impacts;

      [SerializeField]
      private bool m_hasDecal;

      /// <summary>
      /// Not serialized; UpdateImpacts rebuilds it from m_impacts.
      /// </summary>
      private readonly IDictionary<string, WwiseTagSound> m_impactTagSounds = new Dictionary<string, WwiseTagSound>();

      public VisualEffect EnableEffect => m_enableEffect;

      public VFXPlayer ImpactVFX => m_impactVFX;

      public float EnableEffectLifeTime => m_enableEffectLifeTime;

      public float ImpactEffectLifeTime => m_impactEffectLifeTime;

      public AK.Wwise.Event HitEvent => m_hitEvent;

      public bool HasDecal => m_hasDecal;

      public IReadOnlyDictionary<string, WwiseTagSound> Impacts => (IReadOnlyDictionary<string, WwiseTagSound>) m_impactTagSounds;

      public override BaseDamageSource Create(GameObject gameObject) {
         // Adds the component to the given object and binds this asset as its config.
         Bullet bullet = gameObject.AddComponent<Bullet>();
         bullet.Config = this;
         return bullet;
      }

      public override void OnBeforeSerialize() {
         base.OnBeforeSerialize();
         UpdateImpacts();
      }

      public override void OnAfterDeserialize() {
         base.OnAfterDeserialize();
         UpdateImpacts();
      }

      private bool ValidateImpacts() {
         // Returns false at the first repeated tag; for example, the tags Wood, Metal, Wood fail
         // on the third entry.
         ISet<string> tags = new HashSet<string>();

         foreach (WwiseTagSound sound in m_impacts) {
            if (!tags.Add(sound.Tag)) {
               return false;
            }
         }

         return true;
      }

      private void UpdateImpacts() {
         // Cleared first so that tags removed from the array do not remain in the lookup.
         m_impactTagSounds.Clear();

         foreach (WwiseTagSound sound in m_impacts) {
            // A later entry with a duplicate tag replaces the earlier one in the lookup.
            m_impactTagSounds[sound.Tag] = sound;
         }
      }
   }
}

/*
 * Asset that holds polymorphic bullet data by reference and spawns bullets through a
 * BulletV2Executor. The direct component Create path throws NotSupportedException.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [CreateAssetMenu(fileName = "BulletV2Config", menuName = "Weapons/DamageSources/Projectiles/BulletV2Config")]
   public class BulletV2Config : BaseDamageSourceConfig {
      /// <summary>
      /// SerializeReference keeps the concrete BaseBulletData subclass when the asset is saved.
      /// </summary>
      [SerializeReference]
      private BaseBulletData m_data;

      public BaseBulletData Data => m_data;

      public override BaseDamageSource Create(GameObject gameObject) {
         throw new NotSupportedException();
      }

      public override IDamageSourceExecutor CreateExecutor() {
         return new BulletV2Executor(this);
      }
   }
}

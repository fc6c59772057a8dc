/*
 * Serializable nullable model references that also carry a pool population count, one for ray
 * models and one for bullet models. BulletData passes the bullet model's count to its pool.
 */
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [Serializable]
   public class RayV2ModelNullable : ObjectNullable<RayV2Model> {
      [SerializeField, Min(0.0f)]
      private int m_population;

      public int Population => m_population;
   }
   
   [Serializable]
   public class BulletV2ModelNullable : ObjectNullable<BulletV2Model> {
      [SerializeField, Min(0.0f)]
      private int m_population;

      public int Population => m_population;
   }
}

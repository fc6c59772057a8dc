/*
 * Links a chunk's sphere collider to its DAssetFamily and current DRigidBody. While enabled, it
 * registers the Unity Collider in three static maps: owner as damageable, this component, and the
 * owner's damage affects. DAssetFamily.Damage and Demo use these maps to go from a physics hit
 * back to the chunk, and disabling the component removes it from them.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using DataStructures = General.DataStructures;
using Game.AI.Scripts;
using UnityEngine;

namespace Fracturing
{
   public class DCollider : MonoBehaviour
   {
      #region Serialized Fields
      [SerializeField] private SphereCollider m_collider;
      [SerializeField] private DAssetFamily m_owner;
      #endregion
      
      #region Private Properties
      public DChunk Chunk { get; private set; } = null;
      private DRigidBody m_rigidBody = null;
      #endregion

      #region Public Properties
      public Collider Collider => m_collider;
      public DAssetFamily GetOwner() => m_owner;
      public DRigidBody GetRigidBody() => m_rigidBody;
      #endregion

      #region Public Methods
      public void SetCollider(SphereCollider collider) => m_collider = collider;
      public void SetOwner(DAssetFamily owner) => m_owner = owner;
      public void SetRigidBody(DRigidBody rigidBody) => m_rigidBody = rigidBody;
      #endregion

      #region Monobehaviour Methods
      /// <summary>
      /// Needs a non-null owner, because DamageAffects is read from it. The maps keep the owner
      /// present at enable time, so SetOwner called later changes only m_owner until the next
      /// enable.
      /// </summary>
      private void OnEnable()
      {
         Chunk = GetComponent<DChunk>();

         DataStructures.Map<Collider, BaseDamageable>.Set(Collider, m_owner);
         DataStructures.Map<Collider, DCollider>.Set(Collider, this);
         DataStructures.Map<Collider, IReadOnlyList<BaseDamageAffect>>.Set(Collider, m_owner.DamageAffects);
      }

      private void OnDisable()
      {
         DataStructures.Map<Collider, BaseDamageable>.Remove(Collider);
         DataStructures.Map<Collider, DCollider>.Remove(Collider);
         DataStructures.Map<Collider, IReadOnlyList<BaseDamageAffect>>.Remove(Collider);
      }
      #endregion

      #region Public Static Methods
      /// <summary>
      /// Both lookups see only colliders whose DCollider is currently enabled.
      /// </summary>
      public static bool Contains(Collider collider)
      {
         return DataStructures.Map<Collider, DCollider>.Contains(collider);
      }

      public static DCollider Get(Collider collider)
      {
         return DataStructures.Map<Collider, DCollider>.Get(collider);
      }
      #endregion
   }
}

/*
 * Wraps a Unity Rigidbody together with the Blast actor and DCollider children it currently
 * carries. DAssetFamily fills the children and StaticChildCount, then calls Activate so event
 * handlers can classify the body. Release empties the body and notifies ReleaseEvent subscribers.
 */
using Game.Combat.Scripts.Weapons_New;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fracturing
{
   [RequireComponent(typeof(Rigidbody))]
   [ExecuteInEditMode]
   public class DRigidBody : MonoBehaviour, IReleasable<DRigidBody>
   {
      #region Private Fields
      [SerializeField] private Rigidbody m_rigidBody;
      private NvBlastActor m_actor = null;
      private DAssetFamily m_owner = null;
      #endregion
      #region Public Properties
      public int StaticChildCount { get; set; } = 0;
      /// <summary>
      /// An empty body also counts as static, because 0 equals 0.
      /// </summary>
      public bool IsStatic => StaticChildCount == Children.Count;
      /// <summary>
      /// True for any static body, and otherwise true only with exactly one child. For example, 3
      /// children with 3 static is dead, while 3 children with 1 static is not.
      /// </summary>
      public bool IsDead => IsStatic ? true : Children.Count == 1;
      #endregion
      #region Public Methods
      public DAssetFamily GetOwner() => m_owner;
      public Rigidbody GetRigidBody() => m_rigidBody;
      public NvBlastActor GetActor() => m_actor;
      public void SetActor(NvBlastActor actor) => m_actor = actor;
      public void SetOwner(DAssetFamily owner) => m_owner = owner;
      #endregion
      #region Events
      public List<DCollider> Children { get; } = new List<DCollider>();
      public event Action ActivatedEvent;
      public event Action<DRigidBody> ReleaseEvent;
      #endregion
      #region Public Methods
      public void Activate()
      {
         ActivatedEvent?.Invoke();
      }

      /// <summary>
      /// Clears the bookkeeping and destroys every child object before raising ReleaseEvent, so
      /// subscribers get an empty body.
      /// </summary>
      public void Release()
      {
         Children.Clear();

         StaticChildCount = 0;
         
         for (int i = 0, count = transform.childCount; i < count; i++)
         {
            Destroy(transform.GetChild(i).gameObject);
         }

         ReleaseEvent?.Invoke(this);
      }
      #endregion
   }
}

/*
 * Base for components that react when a DRigidBody is activated. It subscribes in Awake and routes
 * each activation to exactly one of four hooks, based on how many of the body's children are
 * static.
 */
using UnityEngine;

namespace Fracturing
{
   public abstract class DRigidBodyEventsHandler : MonoBehaviour
   {
      #region Serialized Fields
      [SerializeField] private DRigidBody m_rigidBody;
      #endregion
      #region Protected Properties
      protected DRigidBody RigidBody => m_rigidBody;
      #endregion
      #region Monobehaviour Methods
      /// <summary>
      /// m_rigidBody must be assigned before Awake, because the subscription dereferences it.
      /// </summary>
      protected virtual void Awake()
      {
         m_rigidBody.ActivatedEvent += RigidBodyActivatedEvent;
      }
      #endregion
      #region Event Callbacks
      /// <summary>
      /// Check order decides the case. All-static, including empty, comes first; one non-static
      /// child is dead; two or more children with none static is no-static; a mix of static and
      /// non-static is plain activation.
      /// </summary>
      private void RigidBodyActivatedEvent()
      {
         if (m_rigidBody.IsStatic)
         {
            OnStaticEvent();

            return;
         }

         if (m_rigidBody.IsDead)
         {
            OnDeadEvent();

            return;
         }

         if (m_rigidBody.StaticChildCount <= 0)
         {
            OnNoStaticEvent();

            return;
         }

         OnActivatedEvent();
      }

      protected abstract void OnStaticEvent();
      protected abstract void OnNoStaticEvent();
      protected abstract void OnDeadEvent();
      protected abstract void OnActivatedEvent();
      #endregion
   }
}

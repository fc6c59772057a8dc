/*
 * Scene tool for trying out fractures. Each frame it raycasts from the mouse, moves and sizes a
 * hit sphere with the scroll wheel, and on left click starts a coroutine. The coroutine pushes
 * every registered chunk collider inside the sphere with explosion force. OnGUI offers text fields
 * for damage and explosion strength.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fracturing
{
   public class Demo : MonoBehaviour
   {
      #region Private Fields
      private const string MOUSE_SCROLL_WHEEL = "Mouse ScrollWheel";
      
      [SerializeField] private GameObject m_hitSphere;
      [SerializeField] private float m_hitSphereSize = 0.75f;

      [SerializeField][Min(0f)] private float m_explositonForce = 20;
      [SerializeField][Min(.01f)] private float m_damage = 20f;
      [SerializeField][Min(0f)] private float m_upwardModifier = 1f;
      [SerializeField] [Min(0.001f)] private float m_timeScale = 0.001f;
      [SerializeField] private bool m_explodeEverything;
      #endregion

      #region Enumerators
      /// <summary>
      /// Does a lookup pass over the sphere's registered colliders and waits for the end of the
      /// frame. It then queries the sphere again, so the force pass acts on the colliders present
      /// at that point.
      /// </summary>
      private IEnumerator ApplyDamage(Vector3 position, float minRadius, float maxRadius, float damage, float explosive)
      {
         List<DRigidBody> regeneratedChunks = new List<DRigidBody>();
         Collider[] overlapColliders = Physics.OverlapSphere(position, maxRadius);

         for (int length = overlapColliders.Length, i = 0; i < length; i++)
         {
            Collider collider = overlapColliders[i];

            if (!DCollider.Contains(collider))
               continue;

            DCollider dCollider = DCollider.Get(collider);
            DAssetFamily owner = dCollider.GetOwner();
         }

         yield return new WaitForEndOfFrame();

         overlapColliders = Physics.OverlapSphere(position, maxRadius);

         for (int length = overlapColliders.Length, i = 0; i < length; i++)
         {
            Collider collider = overlapColliders[i];

            if (!DCollider.Contains(collider))
               continue;

            DCollider dCollider = DCollider.Get(collider);
            dCollider.GetRigidBody().GetRigidBody().AddExplosionForce(explosive, position, maxRadius, m_upwardModifier);
         }
      }
      #endregion

      #region Monobehaviour Methods
      private void Awake()
      {
         // Update reapplies the time scale every frame as well, so Inspector changes take effect
         // while playing.
         Time.timeScale = m_timeScale;

      }

      private void OnGUI()
      {
         GUI.Label(new Rect(Vector2.zero, new Vector2(64, 24)), "Radius");
         // Shows the current hit sphere size, which the scroll wheel changes in Update.
         GUI.TextField(new Rect(new Vector2(64, 0), new Vector2(128, 24)), $"{m_hitSphereSize}");

         GUI.Label(new Rect(new Vector2(0, 24), new Vector2(64, 24)), "Damage");

         // Only text that parses to a positive number replaces the value; anything else keeps the
         // previous one.
         if (float.TryParse(GUI.TextField(new Rect(new Vector2(64, 24), new Vector2(128, 24)), $"{m_damage}"), out float damageParsed))
         {
            if (damageParsed > 0f)
               m_damage = damageParsed;
         }

         GUI.Label(new Rect(new Vector2(0, 48), new Vector2(64, 24)), "Explosion");

         if (float.TryParse(GUI.TextField(new Rect(new Vector2(64, 48), new Vector2(128, 24)), $"{m_explositonForce}"), out float explosiveParsed))
         {
            if (explosiveParsed > 0f)
               m_explositonForce = explosiveParsed;
         }
      }

      private void Update()
      {
         Time.timeScale = m_timeScale;

         // With no hit, the sphere is hidden and both resizing and clicking are skipped.
         bool hitted = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit);
         m_hitSphere.SetActive(hitted);

         if (!hitted)
            return;

         Transform hit_transform = m_hitSphere.transform;
         hit_transform.position = hit.point;

         m_hitSphereSize += Input.GetAxis(MOUSE_SCROLL_WHEEL);
         // Each scroll step adds the axis value, and the size never drops below 0.01.
         m_hitSphereSize = Mathf.Max(0.01f, m_hitSphereSize);

         hit_transform.localScale = new Vector3(m_hitSphereSize, m_hitSphereSize, m_hitSphereSize);

         if (!Input.GetMouseButtonDown(0))
            return;

         StartCoroutine(ApplyDamage(hit_transform.position, 0, m_hitSphereSize, m_damage, m_explositonForce));
      }
      #endregion
   }
}

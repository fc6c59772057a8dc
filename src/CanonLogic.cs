/*
 * Fires projectiles from a cannon at a given target, gated by a cooldown and by a forward raycast
 * that must hit that exact target. Each shot spawns the projectile prefab, passes it damage,
 * speed, range and mask, and advances to the next spawn point.
 */
using UnityEngine;

public class CanonLogic : MonoBehaviour
{
   [SerializeField] private ProjectileLogic m_projectile;
   [SerializeField] private float m_cooldown = 0.5f;
   [SerializeField] private Transform m_canonPivot;
   [SerializeField] private Transform[] m_spawnPoints;
   [SerializeField] private LayerMask m_targetMask;

   /// <summary>
   /// Starting at -1 lets the first shot pass the cooldown at once: at Time.time 0, 0 - (-1) = 1 is
   /// at least the default 0.5.
   /// </summary>
   private float m_shootTime = -1;
   private int m_spawnIndex;

   [SerializeField] private int m_minDamage = 25;
   [SerializeField] private int m_maxDamage = 30;
   [SerializeField] private int m_projectileSpeed = 20;
   [SerializeField] private int m_projectileRange;

   public bool Shoot(Transform target)
   {
      if (Time.time - m_shootTime >= m_cooldown)
      {
         if (Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, 20f, m_targetMask))
         {
            Debug.DrawLine(transform.position, hit.point, Color.red);
            if (hit.transform == target.transform)
            {
               var projectile = Instantiate(m_projectile);
               var spawnPoint = m_spawnPoints[m_spawnIndex];
               projectile.transform.position = spawnPoint.position;
               projectile.transform.rotation = spawnPoint.rotation;
               projectile.Setup(gameObject, m_minDamage, m_maxDamage, m_projectileSpeed, m_projectileRange,
                               m_targetMask);
               // Round-robin over spawn points: with three points the order is 0, 1, 2, 0. The
               // array needs at least one entry.
               m_spawnIndex = (m_spawnIndex + 1) % m_spawnPoints.Length;
               m_shootTime = Time.time;
            }

            // Returns true whenever the ray hit anything on the mask, even when it was not the
            // target and no projectile was fired. The cooldown restarts only after a real shot.
            return true;
         }
      }

      return false;
   }
}

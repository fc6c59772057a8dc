/*
 * Visual trail that follows a bullet and returns itself to its pool. Setup places it at the bullet
 * position plus a fixed offset, and OnUpdate keeps it on the bullet's head and rotation.
 * OnBulletExpire is expected to be subscribed to the bullet's DestroyEvent. It unhooks itself,
 * snaps to the final position, waits m_releaseDelay seconds (1 by default) so the trail can fade,
 * then raises ReleaseEvent for BulletTrailPool.
 */
using System.Collections;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    
    public class BulletTrail : MonoBehaviour, IReleasable<BulletTrail>
    {
        [SerializeField] private float m_releaseDelay = 1f;
        
        private Vector3 m_offset;

        public event System.Action<BulletTrail> ReleaseEvent;

        public void Setup(Vector3 bulletPosition, Vector3 offset, Quaternion rotation)
        {
            transform.position = bulletPosition + offset;
            transform.rotation = rotation;
            m_offset = offset;
        }
        
        public void OnUpdate(IBulletV2Model bullet)
        {
            transform.position = bullet.HeadPosition + m_offset;
            transform.rotation = bullet.Transform.rotation;
        }
        
        public void OnBulletExpire(IBulletV2Model bullet)
        {
            bullet.DestroyEvent -= OnBulletExpire;
            
            OnUpdate(bullet);
            
            // StartCoroutine fails on an inactive GameObject, so the trail must still be active
            // here.
            StartCoroutine(DelayedRelease());
        }
        
        private IEnumerator DelayedRelease()
        {
            yield return new WaitForSeconds(m_releaseDelay);
            Release();
        }

        private void Release()
        {
            ReleaseEvent?.Invoke(this);
        }
        
    }
}

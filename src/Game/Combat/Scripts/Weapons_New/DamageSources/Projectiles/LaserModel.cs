/*
 * Bullet model for lasers that exposes the LaserVFX whose endpoints Laser moves and which it
 * toggles.
 */
using UnityEngine;

using Game.Combat.Scripts.Weapons_New.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class LaserModel : BulletModel
    {
        [SerializeField] private LaserVFX m_laserVfx;

        public LaserVFX LaserVfx => m_laserVfx;
    }
}

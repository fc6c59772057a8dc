/*
 * Forwards the radius that Shockwave computes to the wave effect, and exposes that effect for play
 * and stop.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class ShockwaveModel : BulletModel
    {
        [SerializeField] private WaveVfx m_waveVfx;
        public WaveVfx WaveVfx => m_waveVfx;

        public void SetRadius(float radius)
        {
            WaveVfx.SetRadius(radius);
        }
    }
}

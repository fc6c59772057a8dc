/*
 * Adds hit and destruction effects to a damageable shield. Each hit spawns an impact effect sized
 * to the shield, attaches it to the shield and passes it where the hit landed, then applies the
 * damage through the base class; destroying the object spawns a separate destruction effect.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.EnergyShield
{
    public class EnergyShieldDamageable : BaseDamageable
    {
        private static readonly int SPHERE_CENTER_ID = Shader.PropertyToID(SPHERE_CENTER);
        private const string SPHERE_CENTER = "_SphereCenter";
        [SerializeField] private GameObject m_impactVfx;
        [SerializeField] private GameObject m_destructionVfx;
        
        public override float Damage(DamageHandler damageHandler)
        {
            var transform = base.transform;
            var vfx = Instantiate(m_impactVfx, transform.position, Quaternion.identity);
            var defaultScale = transform.localScale;
            var vfxScale = vfx.transform.localScale;
            // The effect is scaled component by component by the shield's local scale, e.g. an
            // effect of scale (1, 1, 1) on a shield scaled (3, 3, 3) becomes (3, 3, 3); parenting
            // afterwards keeps that world size, so the effect then follows the shield.
            vfxScale.x *= defaultScale.x;
            vfxScale.y *= defaultScale.y;
            vfxScale.z *= defaultScale.z;
            vfx.transform.localScale = vfxScale;
            vfx.transform.parent = transform;
            // The hit point is written to the particle material's _SphereCenter vector so the
            // shader receives where the shield was struck.
            vfx.GetComponent<ParticleSystemRenderer>().material.SetVector(SPHERE_CENTER_ID, damageHandler.HitPoint);
            return base.Damage(damageHandler); 
        }

        private void OnDestroy()
        {
            Instantiate(m_destructionVfx, transform.position, Quaternion.identity);
        }
    }
}

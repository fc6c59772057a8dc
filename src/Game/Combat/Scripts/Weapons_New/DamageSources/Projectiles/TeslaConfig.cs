/*
 * Defines a ScriptableObject asset for a Tesla damage source. It holds the electric and impact
 * effects, an angle limited to 0–180 with a default of 45, and a search layer mask. Create adds a
 * TeslaDamageSource and assigns this config.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "TeslaConfig", menuName = "Weapons/DamageSources/Projectiles/TeslaConfig")]
    public class TeslaConfig : ContinuousDamageSourceConfig<BulletModel>
    {
        [SerializeField] private UserManagedVfxNullable m_electricVfx;
        [SerializeField] private UserManagedVfxNullable m_impactVfx;

        [SerializeField, Range(0, 180)]
        private float m_angle = 45f;
        
        [SerializeField]
        private LayerMask m_searchMask;
        
        public UserManagedVfxNullable ElectricVfx => m_electricVfx;
        public UserManagedVfxNullable ImpactVfx => m_impactVfx;
        public float Angle => m_angle;
        public LayerMask SearchMask => m_searchMask;
        
        public override BaseDamageSource Create(GameObject gameObject)
        {
            TeslaDamageSource teslaDamageSource = gameObject.AddComponent<TeslaDamageSource>();
            teslaDamageSource.Config = this;
            return teslaDamageSource;
        }
    }   
}

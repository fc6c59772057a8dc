/*
 * Defines the ray bullet's asset settings: the enable and impact visual effects, the effect
 * lifetime and the ray visual. Create attaches a Ray component to a given GameObject and points it
 * back at this config.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Rays
{
  [CreateAssetMenu(fileName = "RayBulletConfig", menuName = "Weapons/DamageSources/Projectiles/RayBulletConfig",
    order = 0)]
  public class RayBulletConfig : ProxyBulletConfig
  {
    [SerializeField]
    private VisualEffect m_enableEffect;

    /// <summary>
    /// This lifetime, in seconds, is also used by Ray.Impact for the impact effect.
    /// </summary>
    [SerializeField]
    private float m_enableEffectLifeTime = 0.5f;


    [SerializeField]
    private VisualEffect m_impactEffect;

    [SerializeField]
    private RayVFX m_rayVfx;

    public VisualEffect EnableEffect => m_enableEffect;
    public float EnableEffectLifeTime => m_enableEffectLifeTime;

    public RayVFX RayVfx => m_rayVfx;

    public VisualEffect ImpactEffect => m_impactEffect;

    public override BaseDamageSource Create(GameObject gameObject)
    {
      var component = gameObject.AddComponent<Ray>();
      component.Config = this;
      return component;
    }
  }
}

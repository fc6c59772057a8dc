/*
 * Looks up a damage source's maximum reach by testing its config type in a fixed order, and
 * returns 0 for any other type.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  public class TriggerUtils
  {
    public static float GetDistance(BaseDamageSourceConfig damageSourceConfig)
    {
      if (damageSourceConfig is BulletV2Config bulletV2Config)
      {
        return bulletV2Config.Data.MaxDistance;
      }

      if (damageSourceConfig is ParticleBulletConfig particleBulletConfig)
      {
        // Particle bullets use the first repeat shot's emitter distance, so RepeatShots must not
        // be empty.
        return particleBulletConfig.RepeatShots[0].EmitterSettings.Distance;
      }

      if (damageSourceConfig is LaserConfig laserConfig)
      {
        return laserConfig.Distance;
      }

      if (damageSourceConfig is GrenadeBulletConfig grenadeBulletConfig)
      {
        return grenadeBulletConfig.MaxDistance;
      }

      return 0;
    }
  }
}

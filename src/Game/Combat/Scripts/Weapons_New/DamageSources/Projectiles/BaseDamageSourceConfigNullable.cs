/*
 * Serializable nullable wrapper around a damage source config reference.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   [Serializable]
   public class BaseDamageSourceConfigNullable : ObjectNullable<BaseDamageSourceConfig> { }
}

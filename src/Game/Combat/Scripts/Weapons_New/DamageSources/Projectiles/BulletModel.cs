/*
 * Empty component base type for bullet model objects.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles {
   public class BulletModel : MonoBehaviour { }
}

/*
 * Asset that adds a CreatureMeleeDamageSource to the given GameObject and binds itself as its
 * config. The caller still sets the owner, masks and dealer.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "CreatureMeleeDamageSourceConfig", menuName = "Weapons/DamageSources/Creatures/CreatureMeleeDamageSourceConfig", order = 0)]
    public class CreatureMeleeDamageSourceConfig : BaseDamageSourceConfig
    {
        public override BaseDamageSource Create(GameObject gameObject)
        {
            var damageSource = gameObject.AddComponent<CreatureMeleeDamageSource>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}

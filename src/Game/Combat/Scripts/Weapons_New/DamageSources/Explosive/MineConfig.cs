/*
 * Config asset for plain mines; it adds no settings and only creates Mine components for a given
 * model.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "MineConfig", menuName = "Weapons/DamageSources/Explosive/MineConfig")]
    public class MineConfig : BaseExplosiveConfig
    {
        protected override BaseDamageSource Create(ExplosiveModel model) => Create<Mine, MineConfig>(model);
    }
}

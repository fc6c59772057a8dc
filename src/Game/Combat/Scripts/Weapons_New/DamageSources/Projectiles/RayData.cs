/*
 * Gets RayV2Model instances from the behaviour pool keyed by Model.Value, and pre-fills that pool
 * with Model.Population instances.
 */
using System.Runtime.CompilerServices;
using General.DataStructures;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class RayData : BaseBulletData<RayV2ModelNullable>
    {
        public override IBulletV2Model PopModel() => BehaviourPool<RayV2Model, RayV2Pool>.Get(Model.Value).Pop();

        public override void PopulateModel() => BehaviourPool<RayV2Model, RayV2Pool>.Populate((RayV2Model)Model, Model.Population);
    }
}

/*
 * Mine version of the field grenade. On explosion it runs the base blast, then creates the
 * config's field damage source at the mine's position with the same owner, masks and a copied
 * damage handler, and enables it.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class FieldMine : BaseMine<FieldMineConfig>
    {
        protected override void Explode()
        {
            base.Explode();

            var damageSource = Config.DamageSourceConfig.Create();
            damageSource.Owner = Owner;
            damageSource.LayerMask = LayerMask;
            damageSource.TargetMask = TargetMask;

            damageSource.transform.position = transform.position;
            damageSource.transform.rotation = Quaternion.identity;

            damageSource.DamageDealer.DamageHandler = DamageDealer.DamageHandler.Copy();

            damageSource.Copy(this);
            damageSource.Init();
            damageSource.Enable();
        }
    }
}

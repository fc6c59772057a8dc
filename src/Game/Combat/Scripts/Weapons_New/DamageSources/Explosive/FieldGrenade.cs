/*
 * Grenade that runs the normal blast and then spawns the config's field damage source at the blast
 * point. The field receives the same owner and masks and a copy of the damage handler, and is then
 * initialised and enabled.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class FieldGrenade : BaseGrenade<FieldGrenadeConfig>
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

/*
 * Plain grenade with only the base throw, fuse and blast behaviour, driven by GrenadeConfig.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class Grenade : BaseGrenade<GrenadeConfig>
    {
        
    }
}

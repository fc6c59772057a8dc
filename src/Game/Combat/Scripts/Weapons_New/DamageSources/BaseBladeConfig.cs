/*
 * Abstract config base for blade damage sources, adding no members.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public abstract class BaseBladeConfig : BaseDamageSourceConfig
    {
    }
}

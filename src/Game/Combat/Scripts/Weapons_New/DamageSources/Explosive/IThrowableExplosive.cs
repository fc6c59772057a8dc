/*
 * Throw contract that takes start and end points as Vector3.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public interface IThrowableExplosive
    {
        void Throw(Vector3 from, Vector3 to);
    }
}

/*
 * Exposes a forward direction vector.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IForward
    {
        Vector3 Forward { get; }
    }
}

/*
 * Raises ReleaseEvent with the Behaviour being released.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IReleasable<T> where T : Behaviour
    {
        event Action<T> ReleaseEvent;
    }
}

/*
 * Generic factory that creates a T for a given GameObject.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IComponentFactory<T>
    {
        T Create(GameObject gameObject);
    }
}

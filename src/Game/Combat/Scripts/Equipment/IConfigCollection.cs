/*
 * Index-based edits of ScriptableObject configs; because T is contravariant, a base-typed
 * collection can stand in for a derived-typed one.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Equipment
{
    public interface IConfigCollection<in T> where T : ScriptableObject
    {
        void Replace(int index, T config);
        void Add(int index, T config);
        void RemoveAt(int index);
    }
}

using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// System state component, so it outlives entity destruction until removed, letting cleanup
    /// still reach Instance.
    /// </summary>
    public class UnityInstanceComponent : ISystemStateComponentData
    {
        public GameObject Instance { get; set; }

        /// <summary>
        /// The object spawned for the entity, read through the system's EntityManager.
        /// </summary>
        public static GameObject GetInstance(ComponentSystemBase system, Entity entity)
        {
            return system.EntityManager.GetComponentObject<UnityInstanceComponent>(entity).Instance;
        }
    }
}

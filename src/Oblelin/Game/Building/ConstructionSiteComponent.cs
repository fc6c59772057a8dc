/*
 * System-state component linking a building entity to its construction site GameObject.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class ConstructionSiteComponent : ISystemStateComponentData
    {
        public GameObject Instance { get; set; }
    }
}

/*
 * Holds a managed reference from an entity to its AuraArrowLogic object.
 */
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public class AuraArrowInstanceComponent : ISystemStateComponentData
    {
        [Unity.Properties.DontCreateProperty]
        public AuraArrowLogic Instance;
    }
}

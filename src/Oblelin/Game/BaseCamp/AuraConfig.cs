/*
 * Initializes aura entities from a config asset. After the base setup, each entity gets
 * SaveEntityComponent, default Translation and LocalToWorld, and ApplyAuraComponent, which lets
 * the value and quality recalculation systems update.
 */
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    [CreateAssetMenu(fileName = "AuraConfig", menuName = "Oblelin/Config/Auras")]
    public class AuraConfig : EntityConfig
    {
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponent<ApplyAuraComponent>(entity);
            EntityManager.AddComponent<Translation>(entity);
            EntityManager.AddComponent<LocalToWorld>(entity);
        }
    }
}

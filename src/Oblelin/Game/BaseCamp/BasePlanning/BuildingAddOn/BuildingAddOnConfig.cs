/*
 * Asset config for a building add-on that exposes unlock requirements and console settings and
 * builds the component set each add-on entity needs. InitializeEntity runs the base setup first
 * and then adds save, child, parent-relative transform and add-on markers. These include the
 * registration tag that BuildingAddOnRegisterSystem clears once the parent building has its Unity
 * instance. It finally attaches the unlock requirements. InitializeZoneEntity only adds the static
 * transform marker on top of the base setup.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Research.UnlockRequirement;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    [CreateAssetMenu(fileName = "BuildingAddOnConfig", menuName = "Oblelin/Config/BuildingAddOn")]
    public class BuildingAddOnConfig : PrefabEntityConfig
    {
        private const string ADD_ON_NAME = "AddOn[{0}]";
        
        [SerializeField] private UnlockRequirements                 m_unlockRequirements;
        [SerializeField] private BuildingConsoleType                m_buildingConsoleType;
        [SerializeField] private bool                               m_consoleTypeLock;
        
        public UnlockRequirements UnlockRequirements => m_unlockRequirements;
        public BuildingConsoleType BuildingConsoleType => m_buildingConsoleType;
        public bool ConsoleTypeLock => m_consoleTypeLock;

        
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);

            EntityManager.AddComponent<SaveEntityComponent>(entity);

            EntityManager.AddBuffer<ChildEntityGroup>(entity);
            EntityManager.AddComponent<HasChildrenComponent>(entity);
            EntityManager.AddComponent<LocalToWorld>(entity);
            // LocalToParent lets the transform system place the add-on relative to the building
            // that is set as its Parent.
            EntityManager.AddComponent<LocalToParent>(entity);
            EntityManager.AddComponent<StaticTransformComponent>(entity);
            EntityManager.AddComponent<SpawnWithParentComponent>(entity);
            // Stays on the entity until BuildingAddOnRegisterSystem has announced this add-on to
            // its parent building.
            EntityManager.AddComponent<BuildingAddOnRegisterComponent>(entity);
            EntityManager.AddComponent<AddOnComponent>(entity);

            m_unlockRequirements.AttachRequirements(entity);
        }

        public override void InitializeZoneEntity(Entity entity)
        {
            base.InitializeZoneEntity(entity);
            EntityManager.AddComponent<StaticTransformComponent>(entity);
        }
    }
}

/*
 * Defines an exterior module asset that exposes general, buildable and unlock data plus a
 * construction-site flag. When an entity is initialized, it adds transform, parenting, quality and
 * module components after the base initialization.
 */
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Engine.GeneralECS.Runtime.Common;

using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.Research.UnlockRequirement;

[CreateAssetMenu(menuName = "Oblelin/ExteriorModule")]
public class ExteriorModuleConfig : PrefabEntityConfig, IBuildableObjectInfo
{
    [SerializeField] GeneralInfo            m_generalInfo;
    [SerializeField] BuildableObjectInfo    m_buildableObjectInfo;
    [SerializeField] UnlockRequirements     m_unlockRequirements;
    [SerializeField] bool                   m_useConstructionSite;
    
    public GeneralInfo GeneralInfo => m_generalInfo;
    public BuildableObjectInfo BuildableObjectInfo => m_buildableObjectInfo;
    public UnlockRequirements UnlockRequirements => m_unlockRequirements;
    public bool UseConstructionSite => m_useConstructionSite;
    
    /// <summary>
    /// The constructor seeds the inherited m_configComponentDatas list with a default
    /// ObjectSizeComponent.
    /// </summary>
    public ExteriorModuleConfig() => m_configComponentDatas = new() { default(ObjectSizeComponent) };

    public override void InitializeEntity(Entity entity)
    {
        // Base initialization runs first. AddComponent on a component the entity already has does
        // nothing, so overlap with components added by the base is harmless.
        base.InitializeEntity(entity);

        EntityManager.AddComponent<StaticTransformComponent>(entity);
        EntityManager.AddComponent<SpawnWithParentComponent>(entity);
        EntityManager.AddComponent<QualityComponent>(entity);
        EntityManager.AddComponent<LocalToWorld>(entity);
        EntityManager.AddComponent<LocalToParent>(entity);
        EntityManager.AddComponent<ExteriorModuleComponent>(entity);
    }
}

/*
 * Entity config for a corporation. InitializeEntity adds the save and corporation tag components,
 * plus corporation data starting at level 1 with 0 experience. CreateEntity makes a new entity and
 * runs that setup on it.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Utilities;
using Game.Corporation;
using UnityEngine;
using Unity.Entities;
using Entity = Unity.Entities.Entity;

[CreateAssetMenu(fileName = "CorporationConfig", menuName = "Oblelin/Merchant/CorporationConfig")]
public class CorporationConfig : EntityConfig
{
    [SerializeField]
    private CorporationInfo m_corporationInfo;

    public CorporationInfo CorpInfo => m_corporationInfo;

    public override void InitializeEntity(Entity entity)
    {
        base.InitializeEntity(entity);

        EntityManager.AddComponent<SaveEntityComponent>(entity);
        EntityManager.AddComponent<CorporationTagComponent>(entity);
        EntityManager.AddComponentData(entity, new CorporationComponent { Level = 1, Experience = 0});
    }

    /// <summary>
    /// Each call creates a separate entity, so several corporation entities can come from the same
    /// config.
    /// </summary>
    public Entity CreateEntity()
    {
        Entity entity = EntityManager.CreateEntity();
        InitializeEntity(entity);
        return entity;
    }
}

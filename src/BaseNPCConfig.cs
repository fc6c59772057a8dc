/*
 * Sets up an entity as a base NPC. The base class and the colonist config run their setup first.
 * Then the entity is tagged, assigned to a zone, and given its name and dialog actor. It is also
 * marked unfireable and, if a default weapon is set, equipped with it. The serialized fields are
 * set on the asset and read each time InitializeEntity runs. GetAllWeapons filters the object
 * database down to the equipment configs that report themselves as weapons.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Utilities;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.Dialog;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using UnityEngine;
using Entity = Unity.Entities.Entity;
using Random = UnityEngine.Random;

public class BaseNPCConfig : CharacterEntityConfig
{
    [SerializeField]
    private ColonistConfig m_colonistConfig;

    [SerializeField]
    private int m_requiredReputation;

    [SerializeField]
    private bool m_spawnInCurrentZone;

    [SerializeField]
    private string m_className;

    [SerializeField]
    private LiteDialogActor m_liteDialogActor;

    [SerializeField]
    private EquipmentItemConfig m_defaultWeapon;

    public ColonistConfig ColonistConfig => m_colonistConfig;
    public int RequiredReputation => m_requiredReputation;

    public string ClassName => m_className;

    public LiteDialogActor LiteDialogActor => m_liteDialogActor;

    private static IEnumerable<EquipmentItemConfig> GetAllWeapons()
    {
        ICollection<EquipmentItemConfig> equipmentItemConfigs = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<EquipmentItemConfig>(null, null);
        return equipmentItemConfigs.Where(x => x.IsWeapon());
    }

    /// <summary>
    /// The weapon step reads the entity's level from BaseLevelData, so it comes last, after the
    /// base and colonist setup.
    /// </summary>
    public override void InitializeEntity(Entity entity)
    {
        base.InitializeEntity(entity);

        m_colonistConfig.InitializeEntity(entity);

        EntityManager.AddComponent<BaseNPCComponent>(entity);
        // The zone is either the zone that is current when this runs or the configured base camp
        // zone. ZoneComponent is a shared component, so entities are grouped by this zone value.
        if (m_spawnInCurrentZone)
        {
            EntityManager.AddSharedComponentData(entity, new ZoneComponent { Zone = Singleton<ZoneManager>.Instance.CurrentZone.Id });
        }
        else
        {
            EntityManager.AddSharedComponentData(entity, new ZoneComponent { Zone = SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone });
        }

        EntityManager.AddComponentData(entity, new EntityNameComponent
        {
            Name = Name
        });

        EntityManager.AddComponentData(entity, new LiteDialogActorComponent
        {
            LiteDialogActor = LiteDialogActor
        });

        EntityManager.AddComponent<UnFireableComponent>(entity);

        // With no default weapon set, no weapon is added here.
        if (m_defaultWeapon != null)
        {
            VisitorGenerator.AddPrimaryWeapon(entity, m_defaultWeapon, entity.GetObject<BaseLevelData>().Level);
        }
    }
}

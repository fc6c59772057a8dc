/*
 * Asset that holds a merchant's settings and sets up its entity. InitializeEntity marks the entity
 * as saved and as a merchant, names it, and fills a buffer with a generated sell list. It then
 * links the entity to each corporation entity whose config Id matches this asset's corporation
 * config.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Game.Corporation;
using Oblelin.Game.Loot;
using Sirenix.Serialization;
using Unity.Collections;
using Unity.Entities;

[CreateAssetMenu(fileName = "MerchantConfig", menuName = "Oblelin/Merchant/MerchantConfig")]
public class MerchantConfig : BaseNPCConfig
{
    [SerializeField]
    private int m_arrivalCycle;

    [SerializeField] 
    private int m_arrivalOffset;

    [SerializeField]
    private AssetReference m_spaceShip;

    [SerializeField]
    private SerializedRangeInt m_remainingDays;

    /// <summary>
    /// Serialized by Odin instead of Unity's serializer. InitializeEntity reads it only to generate
    /// the sell list.
    /// </summary>
    [OdinSerialize]
    private List<MerchantDrop> m_sellList;
    
    [SerializeField]
    private uint m_merchantRequiredReputation =2;

    [SerializeField]
    private CorporationConfig m_corporationConfig;
    public int ArrivalCycle => m_arrivalCycle;

    public int ArrivalOffset => m_arrivalOffset;

    public AssetReference SpaceShip => m_spaceShip;

    public SerializedRangeInt RemainingDays => m_remainingDays;

    public uint MerchantRequiredReputation => m_merchantRequiredReputation;

    public CorporationConfig CorpConfig => m_corporationConfig;

    public MerchantConfig()
    {
        // Every merchant config starts with a GenderComponent among its config component datas.
        m_configComponentDatas = new List<IConfigComponentData>() { new GenderComponent() };
    }

    public override void InitializeEntity(Entity entity)
    {
        base.InitializeEntity(entity);
        EntityManager.AddComponent<SaveEntityComponent>(entity);
        EntityManager.AddComponent<MerchantTagComponent>(entity);
        // The merchant is named as the visitors are, a first and a last name of the name lists.
        EntityManager.SetComponentData(entity, new EntityNameComponent { Name = NameGenerator.GetName() });

        // The buffer is filled before any other component is added, because a later structural
        // change to the entity would invalidate this buffer handle.
        var buffer = EntityManager.AddBuffer<SellItemComponent>(entity);
        var sellItems = LootHelper.GenerateMerchantSellList(m_sellList);
        foreach (var item in sellItems)
        {
            buffer.Add(new SellItemComponent() {Item = item});
        }

        // Unity's object test is false for a missing or destroyed asset. In that case the entity
        // keeps its name and sell list but gets no corporation link.
        if (!m_corporationConfig)
        {
            Debug.LogError("No corporation config set up in merchant " + name);
            return;
        }

        var corporationQuery = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<CorporationComponent>());

        var corporationEntities = corporationQuery.ToEntityArray(Allocator.Temp);

        // Every corporation entity whose config shares the Id is matched; if none match, the
        // component is never added.
        foreach (var corporation in corporationEntities)
        {
            if (ECS.GetConfig<CorporationConfig>(corporation).Id == m_corporationConfig.Id)
            {
                EntityManager.AddComponentData(entity,new MerchantCorporationComponent()
                {
                    Corporation = corporation,
                });
            }
        }
        
        corporationEntities.Dispose();
    }
}

/*
 * Scene-side landing pad that links itself to its ECS entity and gives that entity the start and
 * end landing poses taken from two serialized transforms. The file also declares the ship data
 * packs, which hold a ship and its visitors or merchants and share the ship entity through
 * IShipDataPack.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

public class LandingPadLogic : MonoBehaviour, IEntityRefHandler
{
    public Transform LandStartPoint => m_landStartPoint;
    public Transform LandEndPoint => m_landEndPoint;
    public Entity Entity { get; private set; }
    
    [SerializeField] Transform m_landStartPoint;
    [SerializeField] Transform m_landEndPoint;

    public void Init(EntityManager entityManager, Entity entity)
    {
        Entity = entity;
        
        // The poses are added only when the entity has neither component, so running Init again
        // keeps the existing values; an entity that holds only one of them gets nothing added.
        if (!ECS.Has<StartLandingTransformComponent>(Entity) &&
            !ECS.Has<EndLandingTransformComponent>(Entity))
        {
            ECS.Add(entity, new EndLandingTransformComponent
            {
                Position = m_landEndPoint.position,
                Rotation = m_landEndPoint.rotation
            });
                
            ECS.Add(entity, new StartLandingTransformComponent
            {
                Position = m_landStartPoint.position,
                Rotation = m_landStartPoint.rotation
            });
        }
    }
}

public interface IShipDataPack
{
    public Entity ShipEntity {get; set;}
}

public struct VisitorShipDataPack : IShipDataPack
{
    public Entity ShipEntity { get; set; }

    public int StayDays;
    public List<VisitorDataPack> Visitors;
    

}

public struct MerchantShipDataPack : IShipDataPack
{
    public Entity ShipEntity {get; set;}
    
    public int StayDays;
    public List<MerchantDataPack> Merchants;
}

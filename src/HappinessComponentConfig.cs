/*
 * An authoring config that gives an entity its starting happiness value and an empty buffer for
 * the happiness changes applied later.
 */
using Oblelin.Engine.GeneralECS.Common;

using Unity.Entities;

using UnityEngine;

public struct HappinessComponentConfig : IEntityComponentConfig
{
    [SerializeField]
    private int m_value;

    public void AddComponentData(EntityManager entityManager, Entity entity)
    {
        entityManager.AddComponentData(entity, new HappinessComponent() { Value = m_value });
        entityManager.AddBuffer<HappinessChangeData>(entity);
    }
}

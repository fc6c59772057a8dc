/*
 * Adds a SpentMoneyComponent seeded from the serialized m_value to the entity, plus an empty
 * SpentMoneyChangeData buffer. The visitor-housing calculation appends each night's housing charge
 * to that buffer.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Unity.Entities;
using Unity.Jobs;
using Unity.Transforms;
using Unity.Burst;

namespace Oblelin.Game.Visitor
{
  public struct MoneyComponentConfig : IEntityComponentConfig
  {
    [SerializeField]
    private int m_value;

    public void AddComponentData(EntityManager entityManager, Entity entity)
    {
      SpentMoneyComponent componentData = new SpentMoneyComponent();
      componentData.Value = this.m_value;
      entityManager.AddComponentData<SpentMoneyComponent>(entity, componentData);
      entityManager.AddBuffer<SpentMoneyChangeData>(entity);
    }
  }
}

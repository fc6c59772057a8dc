/*
 * Authoring config that adds a RollComponent to an entity with designer-set roll charges and
 * recharge time. The serialized fields default to 3 charges and 2.5 for recharge.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character
{
    public class RollConfig : IEntityComponentConfig
    {
        [SerializeField]
        private int m_rollMaxCharges = 3;

        [SerializeField]
        private float m_rollRechargeTime = 2.5f;

        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData
            (
                entity, new RollComponent
                {
                    RollMaxCharges = m_rollMaxCharges,
                    RollRechargeTime = m_rollRechargeTime
                }
            );
        }
    }
}

/*
 * A condition that runs when the shared path result says to attack a building. It fetches that
 * building entity's StructureDamageable object and stores it as the shared damageable target.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GetBuildingDamageReceiver : Conditional
    {
        [SerializeField] 
        private SharedPathResult m_pathResult;
        [SerializeField] 
        private SharedDamageable m_damageable;

        private EntityManager m_entityManager;
        
        public override void OnAwake()
        {
            // The entity manager is cached once on awake from the default injection world.
            m_entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
        }

        public override TaskStatus OnUpdate()
        {
            // The checks short-circuit in order: the attack flag, then whether the entity still
            // exists, then whether it has a StructureDamageReceiver. The component-object lookup
            // below is reached only after all three pass.
            if (!m_pathResult.Value.AttackBuilding || !m_entityManager.Exists(m_pathResult.Value.building) ||
                !m_entityManager.HasComponent<StructureDamageReceiver>(m_pathResult.Value.building))
            {
                return TaskStatus.Failure;
            }
            
            m_damageable.Value = m_entityManager.GetComponentObject<StructureDamageable>(m_pathResult.Value.building);
            return TaskStatus.Success;
        }
    }
}

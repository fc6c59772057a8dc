/*
 * A production config asset for dishes; entities it initializes get a cantina production marker on
 * top of the base setup.
 */
using Oblelin.Game.Production;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building.Cantina
{
    [CreateAssetMenu(fileName = "DishConfig", menuName = "Oblelin/Config/DishConfig")]
    public class DishConfig : ProductionConfig
    {
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            EntityManager.AddComponent<CantinaProductionComponent>(entity);
        }
    }
}

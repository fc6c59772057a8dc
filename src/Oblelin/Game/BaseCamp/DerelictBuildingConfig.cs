/*
 * Config asset for derelict buildings. It exposes whether repair needs a foundation and entry
 * tiles, which items the repair costs and the building config the result becomes. Entity setup
 * builds on the prefab base class: entities get save and derelict markers, and zone entities get
 * spawn and static transform components.
 */
using Oblelin.Engine.Serialization;

using Oblelin.Game.Building;

using Oblelin.Game.Item;

using Oblelin.Engine.GeneralECS.Common;

using Oblelin.Engine.GeneralECS.Transform;

using Engine.GeneralECS.Runtime.Common;

using System.Collections.Generic;

using Unity.Entities;

using UnityEngine;



namespace Oblelin.Game.BaseCamp

{

    [CreateAssetMenu(menuName = "Oblelin/Config/DerelictBuilding")]

    public class DerelictBuildingConfig : PrefabEntityConfig

    {

        [SerializeField]

        private bool m_requireFoundation;



        [SerializeField]

        private bool m_requireEntryTiles;



        [SerializeField]

        private List<ItemQuantity> m_resourceRequired;



        [SerializeField]

        private BuildingConfig m_buildingConfig;



        public bool RequireFoundation => m_requireFoundation;



        public bool RequireEntryTiles => m_requireEntryTiles;



        public IReadOnlyList<ItemQuantity> RepairResourcesRequired => m_resourceRequired;



        /// <summary>
        /// Only checks that the list is assigned, so an empty list still reports true.
        /// </summary>
        public bool HasRequiredResources => m_resourceRequired != null;



        public BuildingConfig TargetBuildingConfig => m_buildingConfig;



        public override void InitializeEntity(Entity entity)

        {

            // The base prefab setup runs first, then the marker components are added.
            base.InitializeEntity(entity);



            EntityManager.AddComponent<SaveEntityComponent>(entity);

            EntityManager.AddComponent<DerelictBuildingComponent>(entity);

        }



        public override void InitializeZoneEntity(Entity entity)

        {

            base.InitializeZoneEntity(entity);



            EntityManager.AddComponent<SpawnComponent>(entity);

            EntityManager.AddComponent<StaticTransformComponent>(entity);

        }

    }

}

/*
 * Queues the clearing of derelict foundation tiles around the injected entity's occupied tile
 * rectangle, widened on every side by m_extraTiles grid cells. The area goes on a fresh entity as
 * a DerelictFoundationChangeRequest with animation on.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;

using Oblelin.Game.Building;

using Oblelin.Engine.GeneralECS.Common;

using Oblelin.Engine.GeneralECS.ZoneManagement;

using UnityEngine;



namespace Oblelin.Game.BaseCamp

{

    public class CleanUpDerelictTilesActionLogic : ActionLogic

    {

        [SerializeField]

        private Vector2Int m_extraTiles = new(1, 1);



        [SerializeField]

        private EntityInject m_entityInject;



        public override void ExecuteAction()

        {

            var mapSettings = ECS.GetExistingSystem<CurrentZoneSystemGroup>().MapSettings;

            var currentPos = ECS.Get<OccupiedTilesComponent>(m_entityInject.Entity).OccupiedTiles;

            var currentCenter = currentPos.center;



            // Converts the extra cell count to tiles. Example: extra (1,1) with GridSize (2,2)
            // gives a padding of (2,2).
            Vector2Int padding = new(m_extraTiles.x * mapSettings.GridSize.x, m_extraTiles.y * mapSettings.GridSize.y);



            var origin = transform.position;

            // Grows the rectangle on both sides. Example: a 4x4 area at (10,10) with padding (2,2)
            // becomes 8x8 at (8,8).
            RectInt cleanArea = new(currentPos.x - padding.x, currentPos.y - padding.y, currentPos.width + 2 * padding.x, currentPos.height + 2 * padding.y);



            var request = new DerelictFoundationChangeRequest()

            {

                Rect = cleanArea,

                Animate = true,

            };



            ECS.Add(ECS.EntityManager.CreateEntity(), request);

        }

    }

}

/*
 * Scriptable building config for the cantina, creatable from the asset menu, whose entity setup
 * only runs the base BuildingConfig initialization and adds nothing more.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.Building.Cantina
{
    [CreateAssetMenu(fileName = "CantinaProductionConfig", menuName = "Oblelin/Config/CantinaProductionConfig")]
    public class CantinaProductionConfig : BuildingConfig
    {
        private const string CANTINA_PRODUCTION_NAME = "CantinaProduction";

        public override void InitializeEntity(Unity.Entities.Entity entity)
        {
            base.InitializeEntity(entity);
        }
    }
}

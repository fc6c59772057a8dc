/*
 * Buffer element that holds one building ConfigId per entry, plus a helper that lists every cached
 * BuildingConfig as a name and Id dropdown item.
 */
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Building;
using Sirenix.OdinInspector;
using Unity.Entities;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public struct RequiresBuildingData : IBufferElementData
    {
        public ConfigId Value;

        private static System.Collections.IEnumerable GetAllBuildingConfigs()
        {
            // Each dropdown item shows the config's asset name and stores its Id.
            return SingletonScriptableObject<ObjectDatabase>
                .Instance
                .GetObjectsCached<BuildingConfig>()!
                .Select(x => new ValueDropdownItem(x.name, x.Id));
        }
    }
}

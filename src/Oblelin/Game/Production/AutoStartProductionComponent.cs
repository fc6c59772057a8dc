/*
 * Holds the id of the farming production to start. In the inspector the field shows a dropdown of
 * every FarmingConfig in the cached object database, each listed by its asset name and stored by
 * its Id.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Farmhouse;
using Object = UnityEngine.Object;
using Unity.Entities;
using Sirenix.OdinInspector;
using System.Collections;
using System.Linq;

namespace Oblelin.Game.Production
{
    public struct AutoStartProductionComponent : IConfigComponentData
    {
        [ValueDropdown("GetAllProductionConfigs")] 
        public ConfigId Value;

        static IEnumerable GetAllProductionConfigs()
        {
            var configs = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<FarmingConfig>();
            return configs.Select(x => new ValueDropdownItem(x.name, x.Id));
        }
    }
}

/*
 * Buffer element naming one research config that an entity needs. In the editor, the dropdown
 * lists every cached ResearchConfig by name and stores its Id.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using System.Collections;
using System.Linq;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    using Sirenix.OdinInspector;

    public struct RequiresResearchData : IBufferElementData
    {
        [ValueDropdown(nameof(GetAllResearchConfigs), DropdownHeight = 450)]
        public ConfigId Value;

        static IEnumerable GetAllResearchConfigs()
        {
            return Singleton<ObjectDatabase>.Instance.GetObjectsCached<ResearchConfig>().Select(x => new ValueDropdownItem(x.name, x.Id));
        }
    }
}

// Stand-in for Unity.Entities.EntityQueryDesc and EntityQueryOptions: the component sets a query asks for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Unity.Entities
{
    [Flags]
    public enum EntityQueryOptions
    {
        Default = 0,
        IncludePrefab = 1,
        IncludeDisabled = 2,
        FilterWriteGroup = 4
    }

    public class EntityQueryDesc : IEquatable<EntityQueryDesc>
    {
        public ComponentType[] All = Array.Empty<ComponentType>();
        public ComponentType[] Any = Array.Empty<ComponentType>();
        public ComponentType[] None = Array.Empty<ComponentType>();
        public EntityQueryOptions Options = EntityQueryOptions.Default;

        internal static EntityQueryDesc[] FromTypes(IEnumerable<ComponentType> types)
        {
            var list = types.ToList();
            return new[]
            {
                new EntityQueryDesc
                {
                    All = list.Where(t => t.AccessModeType != ComponentType.AccessMode.Exclude).ToArray(),
                    None = list.Where(t => t.AccessModeType == ComponentType.AccessMode.Exclude).ToArray()
                }
            };
        }

        /// <summary>
        /// Options is never read, so entities carrying Prefab or Disabled still match here, whereas
        /// Unity leaves them out unless IncludePrefab or IncludeDisabled is set.
        /// </summary>
        internal bool Matches(Archetype archetype)
        {
            var all = All ?? Array.Empty<ComponentType>();
            var any = Any ?? Array.Empty<ComponentType>();
            var none = None ?? Array.Empty<ComponentType>();
            return all.All(t => archetype.Has(t.TypeIndex))
                && none.All(t => !archetype.Has(t.TypeIndex))
                && (any.Length == 0 || any.Any(t => archetype.Has(t.TypeIndex)));
        }

        static bool Same(ComponentType[] a, ComponentType[] b)
        {
            return (a ?? Array.Empty<ComponentType>()).SequenceEqual(b ?? Array.Empty<ComponentType>());
        }

        public bool Equals(EntityQueryDesc other)
        {
            return other != null && Same(All, other.All) && Same(Any, other.Any) && Same(None, other.None) && Options == other.Options;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EntityQueryDesc);
        }

        public override int GetHashCode()
        {
            return (All?.Length ?? 0) * 31 + (None?.Length ?? 0);
        }
    }
}

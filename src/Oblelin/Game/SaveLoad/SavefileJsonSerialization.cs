/*
 * Shared JSON settings for save entries: indented, non-simplified output with a 4096 initial
 * capacity and serialized references allowed. It also provides one creator collection and one
 * override collection that every savefile reader uses.
 */
using Unity.Properties;
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    public static class SavefileJsonSerialization
    {
        public static readonly JsonSerializationParameters Params = new JsonSerializationParameters
        {
            Minified = false,
            InitialCapacity = 4096,
            Simplified = false,
            DisableSerializedReferences = false,
            RequiresThreadSafety = true,
        };
        
        static readonly CreatorCollection m_creators = new CreatorCollection();
        public static CreatorCollection Creators => m_creators;

        static readonly OverrideCollection m_overrides = new OverrideCollection();
        public static OverrideCollection Overrides => m_overrides;
    }
}

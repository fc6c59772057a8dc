/*
 * Save data for handbook progress: sets of unlocked config ids and unlocked creature archetypes,
 * so no entry is stored twice.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.AI;

namespace Oblelin.Game.Handbook
{
    [System.Serializable]
    public struct HandbookManagerSave
    {
        public HashSet<ConfigId> UnlockedHandbookData;
        public HashSet<AIArchetype> UnlockedHandbookCreatureData;
    }
}

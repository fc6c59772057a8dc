using System.Collections.Generic;
using Oblelin.Game.Quest;

namespace Oblelin.Engine.Database
{
    /// <summary>
    /// The quests, and the positions in that list of the tracked main and side quests (-1 for
    /// none).
    /// </summary>
    public struct QuestManagerSave
    {
        public List<QuestSave> Quests;
        public int TrackedMainQuestIndex;
        public int TrackedSideQuestIndex;
    }
}

/*
 * Database asset that lists the dialog graphs for a story NPC and story event. GetDialog returns
 * the graph at an index and keeps returning the last graph once the index runs past the end of the
 * list.
 */
using System.Collections.Generic;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Story
{
    [CreateAssetMenu(fileName = "StoryDialogListConfig", menuName = "Oblelin/Config/Story/StoryDialogListConfig")]
    public class StoryDialogListConfig : DatabaseObject
    {
        [SerializeField]
        private StoryNPC m_storyNPC;

        [SerializeField]
        private StoryEvent m_storyEvent;

        [SerializeField]
        private List<Graph> m_dialogs;

        public StoryNPC StoryNPC => m_storyNPC;
        public StoryEvent StoryEvent => m_storyEvent;

        /// <summary>
        /// Returns the serialized list itself, so changes made by a caller change the asset's data.
        /// </summary>
        public List<Graph> GetDialogs()
        {
            return m_dialogs;
        }

        public int GetDialogCount()
        {
            return m_dialogs.Count;
        }

        public Graph GetDialog(int index)
        {
            int dialogCount = m_dialogs.Count;
            // A negative index passes this test and makes the indexer throw
            // ArgumentOutOfRangeException.
            if (dialogCount > index)
            {
                return m_dialogs[index];
            }

            // Example: with 3 dialogs, index 5 returns the dialog at index 2. An empty list, or a
            // null last entry, gives null.
            if (index >= dialogCount && dialogCount > 0 && m_dialogs[dialogCount - 1] != null)
            {
                // If player has completed all available dialogs, loop last dialog
                return m_dialogs[dialogCount - 1];
            }

            return null;
        }
    }
}

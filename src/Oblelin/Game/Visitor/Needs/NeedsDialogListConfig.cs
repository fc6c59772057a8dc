/*
 * Holds a Unity asset with a list of dialog graphs tied to one StoryNPC and one NeedsEvent. It is
 * created from the asset menu, and its dialogs are read by index, with indices past the end
 * clamped to the last dialog.
 */
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Game.Story;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Visitor.Needs
{
    
    [CreateAssetMenu(fileName = "NeedsDialogListConfig", menuName = "Oblelin/Config/Needs")]
    public class NeedsDialogListConfig : DatabaseObject
    {
        [SerializeField]
        private StoryNPC m_storyNPC = default;

        [SerializeField]
        private NeedsEvent m_needsEvent;

        [SerializeField]
        private List<Graph> m_dialogs = null;

        public StoryNPC StoryNPC => m_storyNPC;

        public NeedsEvent NeedsEvent => m_needsEvent;

        public List<Graph> GetDialogs() => m_dialogs;

        public int GetDialogCount() => m_dialogs.Count;

        /// <summary>
        /// Indices past the end fall back to the last entry. With 3 dialogs, index 5 returns
        /// m_dialogs[2], while an empty list or a null last entry returns null. A negative index is
        /// not clamped, so the List indexer throws.
        /// </summary>
        public Graph GetDialog( int index )
        {
            int dialogCount = m_dialogs.Count;
            if( index >= dialogCount )
            {
                if( dialogCount > 0 )
                {
                    var lastDialog = m_dialogs[ dialogCount - 1 ];
                    if( lastDialog != null )
                    {
                        return lastDialog;
                    }
                }

                return null;
            }

            // In-range entries are returned as stored, so a null slot also yields null here.
            return m_dialogs[ index ];
        }
    }

}

using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// The data structure of a save slot. A save slot refers to a
    /// collection of save files for autosave purpose
    /// </summary>
    public struct SaveSlot
    {
        /// <summary>
        /// The autosave files that belong to this slot.
        /// </summary>
        public List<OblelinSavefile> Savefiles;
    }
}

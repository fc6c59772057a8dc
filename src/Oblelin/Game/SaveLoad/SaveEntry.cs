namespace Oblelin.Game.SaveLoad
{
    public struct SaveEntry
    {
        /// <summary>
        /// Name keys the entry inside the save file.
        /// </summary>
        public string Name;
        //In binary form
        public byte[] Data;
    }
}

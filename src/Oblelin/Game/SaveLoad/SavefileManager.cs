/*
 * Keeps an in-memory index of save files grouped by slot number, with slots in ascending order.
 * Refresh rebuilds it by reading the header of every .zip file in the save folder, then sorts each
 * slot's files by OblelinSavefile's own ordering. WriteFile writes a file and adds or replaces it
 * in its slot. Delete removes a slot's files from disk and from the index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// The SavefileManager handles reading and writing save files on the disk. The save files are
    /// grouped in saveslots.
    /// The save file manager is generally responsible for reading and writing the
    /// savefiles (not their data).
    /// You can call the manager API directly with a savefile to read and write, but in practice this
    /// is taken care of behind the scenes by the savefile system (which you should use).
    /// </summary>
    public class SavefileManager
    {
        public const string SAVEFILE_EXTENSION = ".zip";

        private SortedDictionary<int, SaveSlot> m_saveSlots = new SortedDictionary<int, SaveSlot>();
        public SortedDictionary<int, SaveSlot> SaveSlots => m_saveSlots;
        private void SortSaves()
        {
            foreach (var slot in m_saveSlots.Values)
            {
                slot.Savefiles.Sort();
            }
        }

        public async Task Refresh()
        {
            m_saveSlots.Clear();

            // Only the top level of the save folder is listed; files with another extension are
            // skipped.
            var savefiles = Directory.GetFiles(SaveSystemPaths.GetFolderPath());
            foreach (var file in savefiles)
            {
                if (Path.GetExtension(file) != SAVEFILE_EXTENSION)
                {
                    continue;
                }

                // A file whose header fails to read is logged and left out of the index, so one
                // bad file doesn't stop the refresh.
                try
                {
                    var savefile = new OblelinSavefile(file);
                    await savefile.ReadHeader();

                    var slotIndex = savefile.SlotIndex;

                    if (m_saveSlots.TryGetValue(slotIndex, out var slot))
                    {
                        slot.Savefiles.Add(savefile);
                        continue;
                    }

                    this.AddNewSaveFile(slotIndex, savefile);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Failed to read save file '{file}'");
                    Debug.LogException(e);
                }
            }
            this.SortSaves();
        }

        private void AddNewSaveFile(int index, OblelinSavefile savefile)
        {
            m_saveSlots.Add(index, new SaveSlot
            {
                Savefiles = new List<OblelinSavefile>() { savefile },
            });
        }

        private string ValidateFilePath(string filename, bool overwrite)
        {
            // Throws for an existing file only when overwrite is false. The name is returned
            // unchanged, so callers must pass the full path.
            if (File.Exists(filename) && overwrite == false)
            {
                throw new InvalidOperationException("File exists, overwrite flag not set");
            }

            return filename;
        }

        public async Task<OblelinSavefile> WriteFile(SavefileMetaData meta, IEnumerable<SaveEntry> entries,
            string filename, bool overwrite)
        {
            var fullPath = ValidateFilePath(filename, overwrite);
            var slotIndex = meta.SaveSlotIndex;
            var savefile = new OblelinSavefile(fullPath, meta, entries);

            // The write runs on a thread-pool task. The index is updated only after it completes,
            // so a failed write throws before the index changes.
            await Task.Run(async () =>
            {
                await savefile.WriteFile(entries);
            });

            if (!m_saveSlots.TryGetValue(slotIndex, out var slot))
            {
                slot = new SaveSlot
                {
                    Savefiles = new List<OblelinSavefile>()
                };
                m_saveSlots.Add(slotIndex, slot);
            }

            // A file with the same path replaces the existing element instead of being added
            // twice. Files added here are not re-sorted until the next Refresh.
            var existingIndex = slot.Savefiles.FindIndex(x => x.Fullpath == fullPath);
            if (existingIndex == -1)
            {
                slot.Savefiles.Add(savefile);
            }
            else
            {
                slot.Savefiles[existingIndex] = savefile;
            }

            return savefile;
        }

        public void Delete(int slotIndex)
        {
            // An unknown slot is ignored. If a File.Delete throws, the slot stays in the index.
            if (!m_saveSlots.ContainsKey(slotIndex)) return;

            var savefiles = this.m_saveSlots[slotIndex].Savefiles;
            foreach (var savefile in savefiles)
            {
                File.Delete(savefile.Fullpath);
            }

            savefiles.Clear();
            this.m_saveSlots.Remove(slotIndex);
        }
    }
}

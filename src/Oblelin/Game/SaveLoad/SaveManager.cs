/*
 * Coordinates saving and loading as a singleton. Saving runs every serializer from
 * SaveFileStructure in three passes: collect state, turn it into bytes on a worker thread, then
 * hand the named byte entries and metadata to SavefileManager for writing. Loading resets the
 * game, reads a savefile into the same serializers, restores each one in turn and then dispatches
 * AFTER_LOAD. Both paths clear the serializers afterwards, so collected data lives only for one
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;
using Game.Character.Scripts.Mastery;
using Debug = UnityEngine.Debug;

namespace Oblelin.Game.SaveLoad
{
    public class SaveManager : Singleton<SaveManager>
    {
        public const int SAVE_VERSION = 5;

        public int SaveSlotIndex { get; set; }

        /// <summary>
        /// The slot count is owned by the autosave logic.
        /// </summary>
        public int MaxSlotCount { get { return m_autosave.MaxCount; } }
        public OblelinSavefile CurrentSavefile { get; private set; }

        // utility interface
        public SavefileManager FileManager { get { return m_savefileManager; } }

        public SaveManager()
        {
            m_autosave = new AutosaveLogic(this);
            m_savefileManager = new SavefileManager();
        }

        #region save

        /// <summary>
        /// Runs off the main thread through Task.Run, so it only turns data that was already
        /// collected into bytes. Entries keep the serializers' enumeration order, one per named
        /// serializer.
        /// </summary>
        List<SaveEntry> Serialize(SaveFileSerializers serializers)
        {
            List<SaveEntry> entries = new List<SaveEntry>(serializers.Count);

            Stopwatch sw = new Stopwatch();
            foreach (var kvp in serializers)
            {
                var name = kvp.Key;
                var serializer = kvp.Value;
                sw.Restart();
                byte[] data = serializer.Serialize();
                entries.Add(new SaveEntry() { Name = name, Data = data });
                sw.Stop();
            }
            return entries;
        }

        /// <summary>
        /// Writes to the autosave file name chosen by the autosave logic.
        /// </summary>
        public async Task Save(bool isBeforeNextDay = false)
        {
            await Save(m_autosave.AutosaveFilename, isBeforeNextDay);
        }

        public async Task Save(string filename, bool isBeforeNextDay)
        {
            // The flag is set before the first await, so a second call made while a save is still
            // awaiting logs an error and returns without saving.
            if (m_saveInProgress)
            {
                Debug.LogError("Another saving process is running already! Can't save again!");
                return;
            }
            m_saveInProgress = true;

            EventBus.Dispatch(SaveLoadEvents.SAVING_START);

            var serializers = SaveFileStructure.Serializers;
            try
            {
                Stopwatch sw = new Stopwatch();
                // Collection runs on the calling thread before the worker starts, so all game
                // state is read before any bytes are produced.
                foreach (var kvp in serializers)
                {
                    var name = kvp.Key;
                    var serializer = kvp.Value;
                    sw.Restart();
                    serializer.CollectData();
                    sw.Stop();
                }

                // The metadata serializer must be registered under "meta". If it is not, the cast
                // yields null, the next line throws, and the catch below logs the exception.
                serializers.TryGetValue("meta", out var metaEntrySerializer);
                var metaEntry = (MetaDataEntrySerializer)metaEntrySerializer;
                metaEntry.IsBeforeNextDay = isBeforeNextDay;
                var meta = metaEntry.Value;

                List<SaveEntry> entries = null;
                await Task.Run(() => entries = Serialize(serializers));

                sw.Restart();
                await m_savefileManager.WriteFile(meta, entries, filename, true);
                sw.Stop();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                // This also runs when a step failed, so each SAVING_START is followed by
                // SAVING_DONE and no collected data carries into the next save.
                EventBus.Dispatch(SaveLoadEvents.SAVING_DONE);
                m_saveInProgress = false;
                foreach (var serializer in serializers.Values)
                {
                    serializer.Clear();
                }
            }
        }

        #endregion

        #region load

        /// <summary>
        /// The game is cleared and reinitialized before reading, so restored data lands in a fresh
        /// state. CurrentSavefile is set only while deserializing and restoring, and the finally
        /// resets it even if those steps throw. In that case the exception leaves this method and
        /// AFTER_LOAD is not dispatched.
        /// </summary>
        public async Task Load(OblelinSavefile savefile)
        {
            await RestartGameHelper.Clear();
            await RestartGameHelper.Init();

            CurrentSavefile = savefile;
            SaveSlotIndex = savefile.SlotIndex;
            var savefileSerializers = SaveFileStructure.Serializers;
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Restart();
                await CurrentSavefile.DeserializeFromFile(savefileSerializers);
                sw.Stop();
                sw.Restart();
                // Restores are awaited one at a time in the serializers' enumeration order, so a
                // serializer can rely on the ones before it having finished.
                foreach (var kvp in savefileSerializers)
                {
                    await kvp.Value.RestoreData();
                }
                DayCache.Refresh();
                sw.Stop();

                foreach (var serializer in savefileSerializers.Values)
                {
                    serializer.Clear();
                }
            }
            finally
            {
                CurrentSavefile = null;
            }
            // Exceptions from AFTER_LOAD listeners are logged rather than thrown, because loading
            // itself has already completed at this point.
            try
            {
                EventBus.Dispatch(SaveLoadEvents.AFTER_LOAD);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void Delete(int slotIndex)
        {
            m_savefileManager.Delete(slotIndex);
        }

        #endregion

        private AutosaveLogic m_autosave;
        private SavefileManager m_savefileManager;
        private bool m_saveInProgress = false;
    }
}

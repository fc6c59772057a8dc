/*
 * Writes a checkpoint save whenever a quest is added or its progress level changes while recording
 * is on, and loads a chosen checkpoint back through SaveManager. Each save is requested by
 * creating an entity with a SaveGameComponent holding the target path, which SaveSystem later
 * processes. File names encode a quest counter, an objective counter and cleaned quest and
 * objective texts, with the counters kept in persistent data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Quest;
using Oblelin.Game.SaveLoad;
using Unity.Collections;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    public class SaveCheckpointManager : Singleton<SaveCheckpointManager>
    {
        [GeneratePropertyBag]
        internal class Data
        {
            public int QuestObjectiveIndex = 0;
            public int QuestIndex = -1;
        }
        
        private bool m_recording;
        private PersistentData<Data> m_data = new();
        
        public SaveCheckpointManager()
        {
            m_data.Setup(true);
        }

        protected override void OnDestroy()
        {
            m_data.Clear();
           
            base.OnDestroy();
        }

        public void StartRecording()
        {
            // The guard keeps repeated calls from registering the same listeners more than once.
            if (m_recording)
            {
                return;
            }
            
            EventBus.AddListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestAdded);
            EventBus.AddListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgress);
            // Clearing the game ends recording, which removes all three listeners.
            EventBus.AddListener(Game.GameEvents.CLEAR_GAME, OnClearGame);
            
            m_recording = true;
        }

        private void OnClearGame()
        {
            StopRecording();
        }

        public async void LoadCheckpoint(string fileName)
        {
            // The first file in the save folder whose path contains fileName is chosen; matching
            // is by substring, so a short name can match several files and the folder's listing
            // order decides.
            var allFiles = Directory.GetFiles(GetSaveFolder());
            string file = null;
            
            for (int i = 0; i < allFiles.Length; i++)
            {
                if(!allFiles[i].Contains(fileName))
                {
                    continue;
                }

                file = allFiles[i];
                break;
            }

            var requestedFile = new OblelinSavefile(file);

            await Singleton<SaveManager>.Instance.Load(requestedFile);
        }

        /// <summary>
        /// Lists the save folder's file names without their directory, leaving out any path
        /// containing ".meta".
        /// </summary>
        public IEnumerable<string> Files => Directory.GetFiles(GetSaveFolder()).Where(f => !f.Contains(".meta")).ToArray().Select(f =>
        {
            f = Path.GetFileName(f);
            return f;
        }).ToArray();
        
        private string ConvertString(string str)
        {
            // Spaces become underscores, slashes and backslashes are removed and the text is
            // lowercased; for example "My Quest/One" becomes "my_questone".
            return str.Replace(" ", "_").Replace("\\", "").Replace("/", "").ToLower();
        }

        private string GetSaveFolder()
        {
            // The folder sits under Application.dataPath and is created on first use.
            var folder = Path.Combine(Application.dataPath, "SaveFiles");
            
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            
            return folder;
        }

        private void OnQuestAdded(QuestData questData)
        {
            var currentObjective = questData.CurrentQuestObjectives.First();
            // The quest counter starts at -1, so the first added quest gets index 0 and a name
            // like "0-0-quest-objective.zip"; the objective counter is then reset to 0.
            Save(string.Format("{0}-0-{1}-{2}{3}", ++m_data.Data.QuestIndex, ConvertString(questData.GetQuestName()), ConvertString(currentObjective.QuestObjectiveConfig.TextLockPack.TextLoc), ".zip"));
            m_data.Data.QuestObjectiveIndex = 0;
        }

        private void Save(string fileName)
        {
            var folder = GetSaveFolder();
            var entityManager = ECS.EntityManager;
            var entity = entityManager.CreateEntity();
            ECS.Add(entity, new SaveGameComponent()
            {
                FilePath = Path.Combine(folder, fileName)
            });
        }
        
        private void OnQuestProgress(QuestData questData)
        {
            var currentObjective = questData.CurrentQuestObjectives.First();
            
            // Each progress change increments the objective counter under the current quest index,
            // giving "0-1-...", "0-2-..." and so on.
            Save(string.Format("{0}-{1}-{2}-{3}{4}", m_data.Data.QuestIndex, ++m_data.Data.QuestObjectiveIndex, ConvertString(questData.GetQuestName()), ConvertString(currentObjective.QuestObjectiveConfig.TextLockPack.TextLoc), ".zip"));
        }

        public void StopRecording()
        {
            m_recording = false;
            
            EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestAdded);
            EventBus.RemoveListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgress);
            EventBus.RemoveListener(Game.GameEvents.CLEAR_GAME, OnClearGame);
        }
    }
}

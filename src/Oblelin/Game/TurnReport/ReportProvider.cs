/*
 * Base class for one kind of daily report: it holds the current day's data and a history of
 * finished days. Initialize sets the current data to the default and runs the subclass setup hook.
 * Next calls OnFinalize to fill in the current data, appends it to the history and starts a fresh
 * default. Dispose runs the subclass cleanup hook. Save writes the history followed by the current
 * entry, and Load splits that list back the same way.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Research;
using Oblelin.Game.Visitor;
using Unity.Collections;
using Unity.Entities;
using Game.Character.Scripts;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.Phase;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Energy;
using Game.Harvesting.Scripts;

namespace Oblelin.Game.TurnReport
{
    public abstract class ReportProvider<TData> : IReportProvider
    {
        /// <summary>
        /// Finished days, oldest first. The latest finished day is at the end.
        /// </summary>
        protected List<TData> m_history = new List<TData>();
        
        protected TData m_current;

        public abstract TData GetDefaultData();
        
        protected abstract void OnInitialize();
        protected abstract void OnDisposed();
        protected abstract void OnFinalize();

        public Type DataType => typeof(TData);

        public TData Current => m_current;

        /// <summary>
        /// Falls back to the default data when no day has been finished yet, so differences on the
        /// first day are measured from the defaults.
        /// </summary>
        protected TData Previous => TryGetPrevious(out var previousData) ? previousData : GetDefaultData();

        public List<TData> Save()
        {
            // The current entry is always appended last. Load relies on this order.
            return new List<TData>(m_history) { m_current };
        }
        
        public void Load(List<TData> saveData)
        {
            m_history = new List<TData>(saveData.Count);
            // Every entry except the last goes back into the history. An empty list throws at
            // saveData[^1].
            for (int i = 0; i < saveData.Count - 1; i++)
            {
                m_history.Add(saveData[i]);
            }

            m_current = saveData[^1];
        }


        /// <summary>
        /// Offset 0 gives the current data and 1 gives the latest finished day. For example, with 3
        /// days in history, offset 1 reads index 2 and offset 4 returns false with default data.
        /// </summary>
        public bool TryGetPrevious(out TData data, uint offset = 1)
        {
            if (offset == 0)
            {
                data = m_current;
                return true;
            }
            
            if (m_history.Count >= offset)
            {
                data = m_history[m_history.Count - (int)offset];
                return true;
            }

            data = default;
            return false;
        }

        public void Initialize()
        {
            m_current = GetDefaultData();
            OnInitialize();
        }

        public void Dispose()
        {
            OnDisposed();
        }

        public void Next()
        {
            // OnFinalize runs before the entry is stored, so the history keeps the finished values
            // and not the defaults.
            OnFinalize();
            m_history.Add(m_current);
            m_current = GetDefaultData();
        }
    }
}

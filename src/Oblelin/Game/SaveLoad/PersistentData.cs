/*
 * Holds one value of type T and ties it to the global save and load events. On SAVE it puts the
 * value into the shared GenericSaveData. On LOAD it replaces the value with the stored one and
 * then calls the optional after-load handler. Setup must run for either of these to happen, and
 * Clear detaches both listeners and resets the value.
 */
using System;
using Oblelin.Engine.Events;

namespace Oblelin.Game.SaveLoad
{
    public class PersistentData<T>
    {
        public T Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        /// <summary>
        /// For a reference type T, Activator.CreateInstance needs a public parameterless
        /// constructor, otherwise it throws.
        /// </summary>
        public PersistentData()
        {
            m_data = Activator.CreateInstance<T>();
        }

        public PersistentData(T data)
        {
            m_data = data;
        }

        public void SetAfterLoadHandler(Action<T> afterLoadHandler)
        {
            m_afterLoadHandler = afterLoadHandler;
        }

        /// <summary>
        /// Passing false subscribes only to LOAD, so the value is restored from files but never
        /// written into new saves.
        /// </summary>
        public void Setup(bool enable = true)
        {
            if (enable)
            {
                EventBus.AddListener<GenericSaveData>(SaveLoadEvents.SAVE, Save);
            }
            EventBus.AddListener<GenericSaveData>(SaveLoadEvents.LOAD, Load);
        }

        /// <summary>
        /// The after-load handler stays set, so a later Setup reuses it.
        /// </summary>
        public void Clear()
        {
            m_data = Activator.CreateInstance<T>();
            EventBus.RemoveListener<GenericSaveData>(SaveLoadEvents.SAVE, Save);
            EventBus.RemoveListener<GenericSaveData>(SaveLoadEvents.LOAD, Load);
        }

        private void Save(GenericSaveData savedData)
        {
            savedData.Set(m_data);
        }

        private void Load(GenericSaveData savedData)
        {
            m_data = savedData.Get<T>();
            m_afterLoadHandler?.Invoke(m_data);
        }

        private T m_data;

        private Action<T> m_afterLoadHandler;
    }
}

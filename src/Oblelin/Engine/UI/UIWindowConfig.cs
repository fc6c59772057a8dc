/*
 * Singleton asset listing the screen and modal window prefabs the UI can open. OnEnable builds
 * lookups from each prefab's runtime type to the prefab, skipping null entries and later
 * duplicates with a log. The TryGet methods look up by exact type and return false with a null
 * prefab on a miss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine.Events;

namespace Oblelin.Engine.UI
{
    [CreateAssetMenu(menuName = "Oblelin/UI/UIWindowConfig")]
    public class UIWindowConfig : SingletonScriptableObject<UIWindowConfig>
    {
        public IReadOnlyList<UIScreen> Screens => m_screens;

        public IReadOnlyList<UIModalWindow> Windows => m_windows;

        [SerializeField] private List<UIScreen> m_screens = new List<UIScreen>();
        [SerializeField] private List<UIModalWindow> m_windows = new List<UIModalWindow>();

        /// <summary>
        /// Built in OnEnable and keyed by each prefab's concrete runtime type.
        /// </summary>
        private Dictionary<Type, UIScreen> m_typeToScreen;
        private Dictionary<Type, UIModalWindow> m_typeToWindow;

        private void OnEnable()
        {
            m_typeToScreen = new Dictionary<Type, UIScreen>();
            m_typeToWindow = new Dictionary<Type, UIModalWindow>();

            foreach (var screen in m_screens)
            {
                // Screens skip null entries with a warning, while windows log an error for them.
                if (screen == null)
                {
                    Debug.LogWarning($"Null screen found in UIWindowConfig", this);
                    continue;
                }
                
                // On a duplicate, the first entry is kept. The indices of every entry of that type
                // are collected so the error names all of them.
                if (m_typeToScreen.ContainsKey(screen.GetType()))
                {
                    HashSet<int> conflictIndex = new HashSet<int>();
                    for (int idx = 0; idx < m_screens.Count; idx++)
                    {
                        if (m_screens[idx].GetType() == screen.GetType())
                        {
                            conflictIndex.Add(idx);
                        }
                    }
                    
                    Debug.LogError($"Two screens_{screen} with the same type[{screen.GetType().Name}({screen.name}, {m_typeToScreen[screen.GetType()].name})] " +
                                   $"were found in UIWindowConfig. Only one screen per type should exists, second one will be ignored. Indices: [{string.Join(", ", conflictIndex)}");
                    continue;
                }
                
                m_typeToScreen.Add(screen.GetType(), screen);
            }

            foreach (var window in m_windows)
            {
                if (window == null)
                {
                    Debug.LogError($"Null reference found in UIWindowConfig", this);
                    continue;
                }
                
                if (m_typeToWindow.ContainsKey(window.GetType()))
                {
                    Debug.LogError($"Two windows_{window} with the same type were found in UIWindowConfig. Only one screen per type should exists, second one will be ignored.");
                    continue;
                }
                
                m_typeToWindow.Add(window.GetType(), window);
            }
        }

        internal bool TryGetScreenPrefab<T>(out T prefab) where T : UIScreen
        {
            // The lookup uses typeof(T) exactly, so asking for a base type does not find a derived
            // prefab.
            if (m_typeToScreen.TryGetValue(typeof(T), out var screen))
            {
                if (screen is T)
                {
                    prefab = (T)screen;
                    return true;
                }
            }
            
            prefab = null;
            return false;
        }

        internal bool TryGetWindowPrefab<T>(out T prefab) where T : UIModalWindow
        {
            if (m_typeToWindow.TryGetValue(typeof(T), out var window))
            {
                if (window is T)
                {
                    prefab = (T)window;
                    return true;
                }
            }

            prefab = null;
            return false;
        }

        /// <summary>
        /// Non-generic form for callers that only have a runtime Type.
        /// </summary>
        internal bool TryGetWindowPrefab(Type windowType, out UIModalWindow prefab)
        {
            if (m_typeToWindow.TryGetValue(windowType, out var window))
            {
                prefab = window;
                return true;
            }

            prefab = null;
            return false;
        }
    }
}

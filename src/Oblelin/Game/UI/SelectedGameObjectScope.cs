/*
 * Temporarily selects a game object in the current EventSystem and restores the previous selection
 * on Dispose, for use in a using block. The constructor dereferences EventSystem.current, so an
 * active EventSystem is required.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public struct SelectedGameObjectScope : IDisposable
    {
        private GameObject m_previous;
        private EventSystem m_eventSystem;

        public SelectedGameObjectScope(GameObject gameObject)
        {
            m_eventSystem = EventSystem.current;
            m_previous = m_eventSystem.currentSelectedGameObject;

            m_eventSystem.SetSelectedGameObject(gameObject);
        }

        public void Dispose()
        {
            m_eventSystem.SetSelectedGameObject(m_previous);
        }
    }
}

/*
 * Asks NameGenerator for a random player name and passes it to the listeners set in the inspector.
 * Nothing is sent when no event is assigned.
 */
using I2.Loc;
using Unity.Properties;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Game.UI
{
    public class NameRandomizer : MonoBehaviour
    {
        [System.Serializable]
        public class NameChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private NameChangeEvent m_onNameChanged;

        public void CreateRandomName()
        {
            m_onNameChanged?.Invoke(NameGenerator.GetRandomPlayerName());
        }
    }
}

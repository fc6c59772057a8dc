using System;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    /// <summary>
    /// The game state switched to when the zone's data is ready.
    /// </summary>
    [Serializable]
    public class ZoneDefaultGameStateComponent : IZoneComponent
    {
        [SerializeField] private GameState m_defaultGameState;

        public GameState DefaultGameState => m_defaultGameState;
    }
}

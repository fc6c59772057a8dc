using System;
using System.Collections.Generic;
using Oblelin.Game.Input;
using UnityEngine;

namespace Oblelin.Engine.Rendering
{
    /// <summary>
    /// What a game state allows: the input action maps enabled in it, and the state Back returns
    /// to from it.
    /// </summary>
    [Serializable]
    public class GameStateSetting
    {
        [SerializeField] private List<OblelinActionMapReference> m_allowedInputActionMaps = new List<OblelinActionMapReference>();
        [SerializeField] private GameState m_returnState;

        public List<OblelinActionMapReference> AllowedInputActionMaps => m_allowedInputActionMaps;
        public GameState ReturnState => m_returnState;
    }
}

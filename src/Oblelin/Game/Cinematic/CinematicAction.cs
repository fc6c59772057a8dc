/*
 * Serializable inspector record that pairs one CinematicEventType with the action configs and
 * action logics to run for it; the cinematic components key these records by event type and pass
 * both lists to ActionSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Cinematic
{
    /// <summary>
    /// 基于已有项目Cinematic
    /// </summary>
    [Serializable]
    public struct CinematicAction
    {
        [SerializeField]
        private CinematicEventType m_cinematicEventType;
        [SerializeField]
        private List<ActionConfig> m_actionConfigs;
        [SerializeField]
        private List<ActionLogic> m_actionLogics;

        public CinematicEventType GetCinematicEventType()
        {
            return m_cinematicEventType;
        }

        public List<ActionConfig> GetActionConfigs()
        {
            return m_actionConfigs;
        }

        public List<ActionLogic> GetActionLogics()
        {
            return m_actionLogics;
        }
    }
}

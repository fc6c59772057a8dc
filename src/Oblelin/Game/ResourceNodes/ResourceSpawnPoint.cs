/*
 * Describes a spawn point as a position plus the MicroBiomeConfig that ResourceRefillSystem checks
 * for next-day respawn before reusing the point.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [Serializable]
    public class ResourceSpawnPoint
    {
        [SerializeField]
        private Vector3 m_position;

        [SerializeField]
        private MicroBiomeConfig m_config;

        public Vector3 Position { get => m_position; set => m_position = value; }
        public MicroBiomeConfig Config { get => m_config; set => m_config = value; }
    }
}

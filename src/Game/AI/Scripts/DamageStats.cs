/*
 * Serializable holder exposing a single read-only damage value set in the Inspector.
 */
using UnityEngine;

namespace Game.AI.Scripts
{
    [System.Serializable]
    public struct DamageStats
    {
        [SerializeField] private float m_damage;

        public float Damage => m_damage;
    }
}

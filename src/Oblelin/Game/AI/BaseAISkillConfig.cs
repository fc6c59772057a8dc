/*
 * Serializable per-skill settings read by BaseAISkill: the enum key, the delay before first use
 * measured from the AI's start, the cooldown between starts, the pre-gap required after any skill
 * ends, and a priority.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class BaseAISkillConfig<SkillEnum> where SkillEnum : Enum
    {
        [SerializeField] private SkillEnum m_key;
        [SerializeField] private float m_delay;
        [SerializeField] private float m_cooldown;
        [SerializeField] private float m_preGap;
        [SerializeField] private int m_priority;

        internal SkillEnum Key => m_key;
        internal float Delay => m_delay;
        internal float Cooldown => m_cooldown;
        internal float PreGap => m_preGap;
        internal int Priority => m_priority;
    }
}

/*
 * Holds the tuning for the roll-start passive and builds it through Create. It sets the trigger
 * used as the pool key and the chance, from 0 to 1, that a roll start spawns one.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "PublicSpeakerPassiveSkillConfig", menuName = "Skills/Passive/PublicSpeakerPassiveSkillConfig", order = 0)]
    public class PublicSpeakerPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField] private Trigger m_trigger;
        /// <summary>
        /// Defaults to 1, so every roll start outside cooldown spawns a trigger.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_chance = 1f;

        public Trigger Trigger => m_trigger;
        public float Chance => m_chance;

        public override BaseSkill Create() => new PublicSpeakerPassiveSkill(this);
    }
}

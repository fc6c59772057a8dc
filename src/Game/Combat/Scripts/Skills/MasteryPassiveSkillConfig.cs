/*
 * ScriptableObject asset, created from the Skills/Passive menu, that names which StatKey
 * MasteryPassiveSkill raises and by how much per skill level.
 */
using System.Collections;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(MasteryPassiveSkillConfig), menuName = "Skills/Passive/" + nameof(MasteryPassiveSkillConfig), order = 0)]
    public class MasteryPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Holds every value of the StatKey enum, named by its fully qualified global name.
        /// </summary>
        private static IEnumerable StatEnumerable = System.Enum.GetValues(typeof(global::Oblelin.Game.Character.StatKey));
        
        /// <summary>
        /// Warning CS0436 is suppressed only around the declaration of this StatKey field.
        /// </summary>
        [SerializeField]
#pragma warning disable CS0436
        private StatKey m_stat;
#pragma warning restore CS0436
        
        /// <summary>
        /// Multiplied by the owner's skill level to get the bonus.
        /// </summary>
        [SerializeField]
        private float m_valuePerLevel;
        
        public StatKey Stat => m_stat;
        public float ValuePerLevel => m_valuePerLevel;
        
        public override BaseSkill Create()
        {
            return new MasteryPassiveSkill(this);
        }
    }
}

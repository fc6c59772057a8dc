using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    /// <summary>
    /// Settings for the passive that, on a kill, may damage everything in a cone around the dead
    /// target. The angle is in degrees.
    /// </summary>
    [CreateAssetMenu(fileName = "PinDownPassiveSkillConfig", menuName = "Skills/Passive/PinDownPassiveSkillConfig")]
    public class PinDownPassiveSkillConfig : BasePassiveSkillConfig
    {
        public AttributeFormula ChanceFormula => m_chanceFormula;
        public float SearchAngle => m_searchAngle;
        public float SearchRadius => m_searchRadius;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        [SerializeField] private AttributeFormula m_chanceFormula;
        [SerializeField] private float m_searchAngle;
        [SerializeField] private float m_searchRadius;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

        public override BaseSkill Create() => new PinDownPassiveSkill(this);
    }
}

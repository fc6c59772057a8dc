/*
 * Asset holding the optional effect played when the treatment skill removes a buff; Create builds
 * the passive skill.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "TreatmentPassiveSkillConfig", menuName = "Skills/Passive/TreatmentPassiveSkillConfig", order = 0)]
    public class TreatmentPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// May be left unset; IsValid decides whether anything plays.
        /// </summary>
        [SerializeField]
        private SelfManagedVfxNullable m_visualEffect;

        public SelfManagedVfxNullable VisualEffect => m_visualEffect;

        public override BaseSkill Create()
        {
            return new TreatmentPassiveSkill(this);
        }
    }
}

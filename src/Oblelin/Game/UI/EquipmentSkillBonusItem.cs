/*
 * Shows one skill bonus row: the skill config's name and icon, plus the bonus number given by the
 * caller. Calling Setup again overwrites all three.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EquipmentSkillBonusItem : MonoBehaviour
    {
        [SerializeField] private TextTarget m_name;
        [SerializeField] private TextTarget m_bonusNumber;
        [SerializeField] private Image      m_skillIcon;

        public void Setup(BaseSkillConfig skillConfig, int bonusNumber)
        {
            m_name.Set(skillConfig.Name);
            m_bonusNumber.Set(bonusNumber);
            m_skillIcon.sprite = skillConfig.Icon;
        }
    }
}

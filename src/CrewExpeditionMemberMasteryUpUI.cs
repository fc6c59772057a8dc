/*
 * Shows the icon of a mastery that went up, given either a non-combat mastery type or a weapon
 * type. Both Setup overloads look up the mastery info through the GlobalUIConfig singleton asset
 * and assign its icon to the same Image, so whichever call comes last decides the icon.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;
using UnityEngine.UI;

public class CrewExpeditionMemberMasteryUpUI : UIWidget, ISetupable<NonCombatMasteryType>, ISetupable<WeaponType>
{
    // variables ------------------------------------------------------------------------------------------------------

    [SerializeField] private Image m_masteryIcon;

    // member functions -----------------------------------------------------------------------------------------------

    public void Setup(NonCombatMasteryType data)
    {
        m_masteryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>
            .Instance.GetMasteryInfo(data).Icon;
    }

    public void Setup(WeaponType data)
    {
        m_masteryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>
            .Instance.GetMasteryInfo(data).Icon;
    }
}

/*
 * Mastery-up notification that, given a NonCombatMasteryType or WeaponType, shows that mastery's
 * icon from GlobalUIConfig, its name and the player's current level in it. Null data leaves the
 * icon and texts as they were.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class PlayerMasteryUpNotificationUI : BaseNotificationUI
    {
        [SerializeField] private TextMeshProUGUI m_masteryText;

        [SerializeField] private Image m_masteryIcon;

        [SerializeField] private TextMeshProUGUI m_levelNumberText;

        public override void SetupData(object data)
        {
            if(data != null)
            {
                var player = ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
                // -1 remains when data is neither supported type, so the text then reads LV.-1 and
                // the icon comes from a default MasteryInfo.
                int masteryLevel = -1;
                GlobalUIConfig.MasteryInfo masteryInfo = new GlobalUIConfig.MasteryInfo();

                if(data is NonCombatMasteryType masteryType)
                {
                    masteryLevel = ECS.GetObject<NonCombatMastery>(player).GetLevel(masteryType);
                    masteryInfo = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(masteryType);
                }
                else if(data is WeaponType weaponType)
                {
                    masteryLevel = ECS.GetObject<WeaponMastery>(player).GetLevel(weaponType);
                    masteryInfo = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(weaponType);
                }

                m_masteryIcon.sprite = masteryInfo.Icon;
                // The name is the enum value's ToString output, not a localized label.
                m_masteryText.text = $"{data}";

                m_levelNumberText.text = $"LV.{masteryLevel}";
            }
        }
    }
}

/*
 * Level-up notification that always shows the player's current level, read from the player
 * singleton entity, and can also show a mastery line. Null data turns the mastery part off. A
 * NonCombatMasteryType or WeaponType fills the icon and the level text from the player's matching
 * mastery component and GlobalUIConfig.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class PlayerLevelupNotificationUI : BaseNotificationUI
    {
        [SerializeField] private TextMeshProUGUI m_levelNumberText;

        // Mastery group
        [SerializeField, Header("Mastery group")] private Image m_masteryIcon;
        [SerializeField] private TextMeshProUGUI m_masteryLevelText;

        private bool m_showMasteryNotification;

        public override void SetupData(object data)
        {
            // Setup Level
            var player = ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
            var level = ECS.GetObject<BaseLevelData>(player).Level;

            m_levelNumberText.text = level.ToString();

            // Setup Mastery ? show or not
            m_showMasteryNotification = data != null;

            if(m_showMasteryNotification)
            {
                // Any other non-null data keeps level 0 and a default MasteryInfo, and the icon is
                // then set from that default info.
                int masteryLevel = 0;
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
                // The enum value prints its name, then a line break and the level; for example, a
                // weapon type at level 3 shows its name above LV.3.
                m_masteryLevelText.text = $"{data}\nLV.{masteryLevel}";
            }
        }
    }
}

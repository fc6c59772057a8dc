/*
 * Seven handbook achievement kinds; AllInfoUnlocked, value 6, follows the six per-category kinds.
 */
namespace Oblelin.Game.Achievements;

public enum HandbookAchievementType
{
    CreatureInfoUnlocked,
    EquipmentInfoUnlocked,
    CharacterInfoUnlocked,
    CompanyInfoUnlocked,
    TutorialInfoUnlocked,
    JournalInfoUnlocked,
    AllInfoUnlocked
}

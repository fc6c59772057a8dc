/// <summary>
/// Skill quest objective kinds: unlocking a skill, the default, or equipping one.
/// </summary>
public enum SkillQuestObjectiveType
{
    UnlockSkill,
    EquipSkill
}

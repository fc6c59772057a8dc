namespace Oblelin.Game.General.UI;

/// <summary>
/// Marks the logic that runs a character's skills of config type TConfig.
/// </summary>
public interface ISkillLogic<TConfig>
{
}

/// <summary>
/// A job proficiency. No value is named in code; configs and visitor buffers carry them, and the
/// localization key is built from the value's name.
/// </summary>
public enum ProficiencyType
{
}

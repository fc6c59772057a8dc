/// <summary>
/// A visitor's class; the visitor generator config holds weights, proficiencies and job
/// preferences per class, and Scout is the fallback pick.
/// </summary>
public enum CharacterClass
{
    Scout,
    Scientist
}

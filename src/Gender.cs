/// <summary>
/// Male and Female are 0 and 1, as the animator's gender float holds them. Generic data fits
/// every gender; Unknown is for an entity without a gender.
/// </summary>
public enum Gender
{
    Male,
    Female,
    Generic,
    Unknown
}

/// <summary>
/// Inactive is the default, so a new promotion or objective is inactive until set.
/// </summary>
public enum PromotionStatus
{
    Inactive,
    Active,
    Completed
}

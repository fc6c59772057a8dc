/// <summary>
/// Two handbook action kinds; UnlockPoolHandbookEntry is 0, the default.
/// </summary>
public enum HandbookActionType
{
    UnlockPoolHandbookEntry,
    UnlockCompanyEntry
}

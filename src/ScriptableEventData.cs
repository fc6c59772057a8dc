/// <summary>
/// Saved state of one scripted scene event, kept per zone by its unique id.
/// </summary>
[System.Serializable]
public struct ScriptableEventData
{
    public bool HasExecuted;
}

using System.Collections.Generic;

/// <summary>
/// Save payload for the promotion manager: the ranks in order and the tracked rank's index.
/// </summary>
[System.Serializable]
public struct PromotionManagerSave
{
    public int CurrentPromotionIndex;
    public List<PromotionSave> Promotions;
}

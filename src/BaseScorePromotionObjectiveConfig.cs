/*
 * Config asset for a promotion objective that needs a minimum base score. Its factory builds the
 * matching data object that watches score changes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaseScorePromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/BaseScorePromotionObjectiveConfig")]
public class BaseScorePromotionObjectiveConfig : PromotionObjectiveConfig
{

    [SerializeField]
    private int m_baseScoreRequired;
    public int BaseScoreRequired => m_baseScoreRequired;

    /// <summary>
    /// The data constructor casts the argument to BaseScorePromotionObjectiveConfig, so any other
    /// config type throws there.
    /// </summary>
    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new BaseScorePromotionObjectiveData(promotionObjectiveConfig);
    }
}

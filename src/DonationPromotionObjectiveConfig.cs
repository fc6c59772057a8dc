/*
 * Config asset for a money-donation objective. Amount is the total to donate, and
 * NeedManuallySubmit is overridden to true. Its factory creates the matching data object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DonationPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/DonationPromotionObjectiveConfig")]
public class DonationPromotionObjectiveConfig : PromotionObjectiveConfig
{
    [SerializeField]
    private int m_amount;
    public int Amount => m_amount;

    public override bool NeedManuallySubmit => true;

    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new DonationPromotionObjectiveData(promotionObjectiveConfig);
    }
}

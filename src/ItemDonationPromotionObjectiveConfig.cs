/*
 * Config asset for an item-donation objective. It holds one ItemQuantity naming the item and how
 * many to hand over, and overrides NeedManuallySubmit to true. Its factory creates the matching
 * data object.
 */
using Oblelin.Game.Item;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDonationPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/ItemDonationPromotionObjectiveConfig")]
public class ItemDonationPromotionObjectiveConfig : PromotionObjectiveConfig
{

    [SerializeField]
    private ItemQuantity m_requiredItem;
    public ItemQuantity RequiredItems => m_requiredItem;
    public override bool NeedManuallySubmit => true;

    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new ItemDonationPromotionObjectiveData(promotionObjectiveConfig);
    }
}

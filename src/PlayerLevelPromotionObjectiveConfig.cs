/*
 * Config asset for a promotion objective that needs a player level. Its factory creates a
 * PlayerLevelPromotionObjectiveData from the config it is given.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerLevelPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/PlayerLevelPromotionObjectiveConfig")]
public class PlayerLevelPromotionObjectiveConfig : PromotionObjectiveConfig
{

    [SerializeField]
    private int m_playerLevelRequired;
    public int PlayerLevelRequired => m_playerLevelRequired;

    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new PlayerLevelPromotionObjectiveData(promotionObjectiveConfig);
    }
}

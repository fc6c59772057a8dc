/*
 * Turns building quality and purchases into integer happiness, scaled by a research bonus.
 */
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{

    public static class HappinessHelper
    {
        /// <summary>
        /// Example: quality 20 with bonus 0 gives ln 20 ≈ 3.0, which rounds to 3.
        /// </summary>
        public static int HappinessFromService(int buildingQuality, int researchBonus)
        {
            return (int)math.round(math.log(buildingQuality) * (1 + researchBonus));
        }

        /// <summary>
        /// Example: service 10, price 30 and net worth 100 give 10 × 0.3 = 3.
        /// </summary>
        public static int HappinessFromBuying(int serviceHappiness, int itemPrice, int shoppingListNetWorth, int researchBonus)
        {
            return (int)math.round(serviceHappiness * ((float)itemPrice / (float)shoppingListNetWorth) * (1 + researchBonus));
        }
    }
}

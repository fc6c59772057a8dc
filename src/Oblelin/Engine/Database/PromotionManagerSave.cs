using System.Collections.Generic;
using Oblelin.Game.Promotion;

namespace Oblelin.Engine.Database
{
    /// <summary>
    /// The ranks in track order and the index of the one being tracked (-1 for none).
    /// </summary>
    public struct PromotionManagerSave
    {
        public int CurrentPromotionIndex;
        public List<PromotionSave> Promotions;
    }
}

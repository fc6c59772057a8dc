/*
 * Saved state of one promotion objective: its config id, status and completion count.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Promotion;

namespace Oblelin.Engine.Events
{
    public struct PromotionObjectiveSave
    {
        public ConfigId ConfigId;
        public PromotionStatus Status;
        public int CompletionCount;
    }
}

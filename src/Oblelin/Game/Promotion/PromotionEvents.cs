using Oblelin.Engine.Events;

namespace Oblelin.Game.Promotion
{
	/// <summary>
	/// Promotion event channels; RequiresPromotionLevelSystem listens to PROMOTION_COMPLETED.
	/// </summary>
	public class PromotionEvents
	{
		/// <summary>
		/// Called when a promotion is added to the GameData
		/// (See promotion model in game data)
		/// </summary>
		public static readonly EventBusEvent<PromotionData> PROMOTION_ADDED = new EventBusEvent<PromotionData>();
		/// <summary>
		/// Raised on progress changes inside a promotion, not on its completion.
		/// </summary>
		public static readonly EventBusEvent<PromotionData> PROMOTION_PROGRESSION_UPDATED = new EventBusEvent<PromotionData>();

		/// <summary>
		/// Called when a promotion is completed
		/// </summary>
		public static readonly EventBusEvent<PromotionData> PROMOTION_COMPLETED = new EventBusEvent<PromotionData>();

		/// <summary>
		/// Called when an objective is completed
		/// </summary>
		public static readonly EventBusEvent<PromotionObjectiveData> PROMOTIONOBJECTIVE_COMPLETED = new EventBusEvent<PromotionObjectiveData>();

		/// <summary>
		/// Called when a completion count is updated
		/// </summary>
		public static readonly EventBusEvent<PromotionObjectiveData> PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED = new EventBusEvent<PromotionObjectiveData>();
    }
}

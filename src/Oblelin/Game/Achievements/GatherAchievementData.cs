using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.Economy;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// This class is designed for GatherAchievement, which is used to complete the corresponding achievements by listening to events.
    /// </summary>
    public class GatherAchievementData : AchievementData
    {
        /// <summary>
        /// Gather achievement config.
        /// </summary>
        private GatherAchievementConfig m_gatherAchievementConfig;

        /// <summary>
        /// Gather achievement data constructor.
        /// </summary>
        /// <param name="achievementConfig">Gather achievement config.</param>
        public GatherAchievementData(AchievementConfig achievementConfig)
        {
            // A config that is not a GatherAchievementConfig throws InvalidCastException here.
            m_achievementConfig = m_gatherAchievementConfig = (GatherAchievementConfig)achievementConfig;

            // Register events from the relevant telemetry data class.
            RegisterEvents();
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            switch (m_gatherAchievementConfig.GatherAchievementType)
            {
                case GatherAchievementType.ExtractMinerals:
                    EventBus.AddListener<int>(TelemetryEvents.ON_MINERALS_EXTRACTED_INCREASED, OnMineralsExtractedIncreased);
                    break;
                case GatherAchievementType.GatherOrganicMaterials:
                    EventBus.AddListener<int>(TelemetryEvents.ON_ORGANIC_MATERIALS_GATHERED_INCREASED, OnOrganicMaterialsGatheredIncreased);
                    break;
                case GatherAchievementType.CatchFish:
                    EventBus.AddListener<int>(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, OnFishCaughtIncreased);
                    break;
                case GatherAchievementType.CollectCredits:
                    // Credits use the money-changed event rather than telemetry, and progress
                    // follows the balance after the change.
                    EventBus.AddListener<MoneyEvents.MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Unregisters the event.
        /// </summary>
        protected override void UnregisterEvents()
        {
            // This switch must mirror RegisterEvents so the same event and handler pair is
            // removed.
            base.UnregisterEvents();

            switch (m_gatherAchievementConfig.GatherAchievementType)
            {
                case GatherAchievementType.ExtractMinerals:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_MINERALS_EXTRACTED_INCREASED, OnMineralsExtractedIncreased);
                    break;
                case GatherAchievementType.GatherOrganicMaterials:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_ORGANIC_MATERIALS_GATHERED_INCREASED, OnOrganicMaterialsGatheredIncreased);
                    break;
                case GatherAchievementType.CatchFish:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, OnFishCaughtIncreased);
                    break;
                case GatherAchievementType.CollectCredits:
                    EventBus.RemoveListener<MoneyEvents.MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Checks the telemetry data based on the specified gather achievement type.
        /// </summary>
        /// <param name="total">Total amount.</param>
        /// <param name="achievementStatID">Achievement stat.</param>
        private void CheckTelemetryData(int total, AchievementStatID achievementStatID)
        {
            // This gives the same threshold rule as the craft achievements: a total at or above
            // RequiredAmount completes, anything below is stored as progress.
            if (total >= m_gatherAchievementConfig.RequiredAmount)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(total);
            }

            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (achievementStatID, total));
        }

        /// <summary>
        /// Called when MINERALS_EXTRACTED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnMineralsExtractedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.MINERALS_EXTRACTED);
        }

        /// <summary>
        /// Called when ORGANIC_MATERIALS_GATHERED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnOrganicMaterialsGatheredIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.ORGANIC_MATERIALS_GATHERED);
        }

        /// <summary>
        /// Called when FISH_CAUGHT_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnFishCaughtIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.FISH_CAUGHT);
        }

        /// <summary>
        /// Called when MONEY_CHANGED is notified.
        /// </summary>
        /// <param name="moneyChangeEvent">Money change event.</param>
        private void OnMoneyChanged(MoneyEvents.MoneyChangeEvent moneyChangeEvent)
        {
            // The new balance is used, not the amount gained, so spending can lower the stored
            // progress. The cast to int truncates the value and can overflow.
            CheckTelemetryData((int)moneyChangeEvent.Next, AchievementStatID.MONEY_OWNED);
        }

        /// <summary>
        /// Retroactive completion check for Gather achievements.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            LootTelemetryData lootTelemetryData = Singleton<TelemetrySystem>.Instance.Get<LootTelemetryData>();

            switch (m_gatherAchievementConfig.GatherAchievementType)
            {
                case GatherAchievementType.ExtractMinerals:
                    CheckTelemetryData(lootTelemetryData.MineralsExtractedCount, AchievementStatID.MINERALS_EXTRACTED);
                    break;
                case GatherAchievementType.GatherOrganicMaterials:
                    CheckTelemetryData(lootTelemetryData.OrganicMaterialsGatheredCount, AchievementStatID.ORGANIC_MATERIALS_GATHERED);
                    break;
                case GatherAchievementType.CatchFish:
                    CheckTelemetryData(lootTelemetryData.FishCaughtCount, AchievementStatID.FISH_CAUGHT);
                    break;
                case GatherAchievementType.CollectCredits:
                    // Credits are rechecked from the current balance, not from a lifetime total.
                    CheckTelemetryData((int)MoneyHelper.CurrentMoney, AchievementStatID.MONEY_OWNED);
                    break;
                default:
                    return;
            }
        }
    }
}

/*
 * Tracks one crafting-related achievement by listening to at most one telemetry counter event,
 * chosen by the config's CraftAchievementType, and comparing the reported running total against
 * RequiredAmount. The constructor stores the config and then registers the listener. Every event
 * handler passes its total to CheckTelemetryData, which either completes the achievement or
 * records partial progress, and then broadcasts the stat. RetroactiveCompletionCheck sends totals
 * already stored in CraftTelemetryData through the same check, so progress made before the
 * listener existed still counts. RegisterEvents and UnregisterEvents use matching switches, so
 * teardown removes the same event and handler pair that was added.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// This class is designed for CraftAchievement, which is used to complete the corresponding achievements by listening to events.
    /// </summary>
    public class CraftAchievementData : AchievementData
    {
        /// <summary>
        /// Craft achievement config.
        /// </summary>
        private CraftAchievementConfig m_craftAchievementConfig;

        /// <summary>
        /// Craft achievement data constructor.
        /// </summary>
        /// <param name="achievementConfig">Craft achievement config.</param>
        public CraftAchievementData(AchievementConfig achievementConfig)
        {
            // The cast throws if the config is not a CraftAchievementConfig. Both fields then
            // point at the same object: the base field serves the shared achievement logic, and
            // the typed field exposes the craft-specific type and RequiredAmount.
            m_achievementConfig = m_craftAchievementConfig = (CraftAchievementConfig)achievementConfig;

            // Register events from the relevant telemetry data class.
            RegisterEvents();
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        protected override void RegisterEvents()
        {
            // The base registration runs first, before the type-specific listener is added.
            base.RegisterEvents();

            // Only one event is subscribed per achievement. A type outside the listed cases
            // subscribes to nothing and returns, so that achievement can only progress through
            // RetroactiveCompletionCheck, where it also hits the default case.
            switch (m_craftAchievementConfig.CraftAchievementType)
            {
                case CraftAchievementType.CraftItem:
                    EventBus.AddListener<int>(TelemetryEvents.ON_ITEMS_CRAFTED_INCREASED, OnItemsCraftedIncreased);
                    break;
                case CraftAchievementType.SalvageScraps:
                    EventBus.AddListener<int>(TelemetryEvents.ON_SCRAPS_SALVAGED_INCREASED, OnScrapsSalvagedIncreased);
                    break;
                case CraftAchievementType.RecycleItem:
                    EventBus.AddListener<int>(TelemetryEvents.ON_ITEMS_RECYCLED_INCREASED, OnItemsRecycledIncreased);
                    break;
                case CraftAchievementType.GenerateEnergy:
                    EventBus.AddListener<int>(TelemetryEvents.ON_ENERGY_PRODUCED_INCREASED, OnEnergyProducedIncreased);
                    break;
                case CraftAchievementType.CookDish:
                    EventBus.AddListener<int>(TelemetryEvents.ON_DISHES_COOKED_INCREASED, OnDishesCookedIncreased);
                    break;
                case CraftAchievementType.CompleteResearch:
                    EventBus.AddListener<int>(TelemetryEvents.ON_RESEARCHES_COMPLETED_INCREASED, OnResearchesCompletedIncreased);
                    break;
                case CraftAchievementType.ConstructBuilding:
                    EventBus.AddListener<int>(TelemetryEvents.ON_BUILDINGS_CONSTRUCTED_INCREASED, OnBuildingsContructedIncreased);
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
            base.UnregisterEvents();

            // This switch must mirror RegisterEvents case for case. If a type were given a
            // different event or handler here than at registration, the removal would not match,
            // and the handler would stay attached after teardown.
            switch (m_craftAchievementConfig.CraftAchievementType)
            {
                case CraftAchievementType.CraftItem:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_ITEMS_CRAFTED_INCREASED, OnItemsCraftedIncreased);
                    break;
                case CraftAchievementType.SalvageScraps:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_SCRAPS_SALVAGED_INCREASED, OnScrapsSalvagedIncreased);
                    break;
                case CraftAchievementType.RecycleItem:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_ITEMS_RECYCLED_INCREASED, OnItemsRecycledIncreased);
                    break;
                case CraftAchievementType.GenerateEnergy:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_ENERGY_PRODUCED_INCREASED, OnEnergyProducedIncreased);
                    break;
                case CraftAchievementType.CookDish:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_DISHES_COOKED_INCREASED, OnDishesCookedIncreased);
                    break;
                case CraftAchievementType.CompleteResearch:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_RESEARCHES_COMPLETED_INCREASED, OnResearchesCompletedIncreased);
                    break;
                case CraftAchievementType.ConstructBuilding:
                    EventBus.RemoveListener<int>(TelemetryEvents.ON_BUILDINGS_CONSTRUCTED_INCREASED, OnBuildingsContructedIncreased);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Checks the telemetry data based on the specified craft achievement type.
        /// </summary>
        /// <param name="total">Total amount.</param>
        /// <param name="achievementStatID">Achievement stat.</param>
        private void CheckTelemetryData(int total, AchievementStatID achievementStatID)
        {
            // The value is treated as a running total, not a per-event increment, which is why >=
            // is used. With RequiredAmount 50: a total of 49 stores progress 49, while a total of
            // 50 or 73 completes, even if an update jumps straight past 50.
            if (total >= m_craftAchievementConfig.RequiredAmount)
            {
                CompleteAchievement();
            }
            else
            {
                // Progress is overwritten with the latest total rather than added to, so repeated
                // events with the same total do not inflate it.
                SetCompletionCount(total);
            }

            // The stat broadcast happens on both branches, including after completion, and carries
            // the stat ID together with the unchanged total as a tuple.
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (achievementStatID, total));
        }

        /// <summary>
        /// Called when ITEMS_CRAFTED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnItemsCraftedIncreased(int total)
        {
            // Each handler only tags the incoming total with its stat ID. The total always comes
            // from the event payload and is never accumulated here.
            CheckTelemetryData(total, AchievementStatID.ITEMS_CRAFTED);
        }

        /// <summary>
        /// Called when SCRAPS_SALVAGED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnScrapsSalvagedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.SCRAPS_SALVAGED);
        }

        /// <summary>
        /// Called when ITEMS_RECYCLED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnItemsRecycledIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.ITEMS_RECYCLED);
        }

        /// <summary>
        /// Called when ENERGY_PRODUCED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnEnergyProducedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.ENERGY_PRODUCED);
        }

        /// <summary>
        /// Called when DISHES_COOKED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnDishesCookedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.DISHES_COOKED);
        }

        /// <summary>
        /// Called when RESEARCHES_COMPLETED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnResearchesCompletedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.RESEARCHES_COMPLETED);
        }

        /// <summary>
        /// Called when BUILDINGS_CONSTRUCTED_INCREASED is notified.
        /// </summary>
        /// <param name="total">Total amount.</param>
        private void OnBuildingsContructedIncreased(int total)
        {
            CheckTelemetryData(total, AchievementStatID.BUILDINGS_CONSTRUCTED);
        }

        /// <summary>
        /// Retroactive completion check for Craft achievements.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            // Totals are read from the telemetry system's CraftTelemetryData, so this check can
            // run at any time without waiting for an event. A stored total at or above
            // RequiredAmount completes the achievement immediately.
            CraftTelemetryData craftTelemetryData = Singleton<TelemetrySystem>.Instance.Get<CraftTelemetryData>();

            // The mapping of type to counter and stat ID must match the live handlers above.
            // Otherwise retroactive and event-driven progress would report different stats for the
            // same achievement.
            switch (m_craftAchievementConfig.CraftAchievementType)
            {
                case CraftAchievementType.CraftItem:
                    CheckTelemetryData(craftTelemetryData.ItemsCraftedCount, AchievementStatID.ITEMS_CRAFTED);
                    break;
                case CraftAchievementType.SalvageScraps:
                    CheckTelemetryData(craftTelemetryData.ScrapsSalvagedCount, AchievementStatID.SCRAPS_SALVAGED);
                    break;
                case CraftAchievementType.RecycleItem:
                    CheckTelemetryData(craftTelemetryData.ItemsRecycledCount, AchievementStatID.ITEMS_RECYCLED);
                    break;
                case CraftAchievementType.GenerateEnergy:
                    CheckTelemetryData(craftTelemetryData.EnergyProducedCount, AchievementStatID.ENERGY_PRODUCED);
                    break;
                case CraftAchievementType.CookDish:
                    CheckTelemetryData(craftTelemetryData.DishesCookedCount, AchievementStatID.DISHES_COOKED);
                    break;
                case CraftAchievementType.CompleteResearch:
                    CheckTelemetryData(craftTelemetryData.ResearchesCompletedCount, AchievementStatID.RESEARCHES_COMPLETED);
                    break;
                case CraftAchievementType.ConstructBuilding:
                    CheckTelemetryData(craftTelemetryData.BuildingsConstructedCount, AchievementStatID.BUILDINGS_CONSTRUCTED);
                    break;
                // Unlisted types read no counter and dispatch no stat.
                default:
                    return;
            }
        }
    }
}

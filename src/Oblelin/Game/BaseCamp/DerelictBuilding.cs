/*
 * Counts the running derelict building repairs in a static field. It dispatches RepairStateChanged
 * with true when a repair starts and with false when the count falls to zero or below. Clearing
 * the game resets the count.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.BaseCamp
{
    public static class DerelictBuilding
    {

        private static int m_repairsRunning = 0;

        public static bool IsRepairInProgress => m_repairsRunning > 0;

        /// <summary>
        /// Unity calls this at runtime start, which registers the reset listener.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            EventBus.AddListener(GameEvents.CLEAR_GAME, OnClearGame);
        }

        static void OnClearGame()
        {
            m_repairsRunning = 0;
        }

        internal static void StartRepair(DerelictBuildingInteractionExecutor executor)
        {
            m_repairsRunning += 1;

            if (m_repairsRunning > 0)
            {
                EventBus.Dispatch(DerelictBuildingEvents.RepairStateChanged, true);
            }
        }

        /// <summary>
        /// Each StartRepair should be paired with one FinishRepair, so the count returns to zero
        /// and the false event fires.
        /// </summary>
        internal static void FinishRepair(DerelictBuildingInteractionExecutor executor)
        {
            m_repairsRunning -= 1;

            if (m_repairsRunning <= 0)
            {
                EventBus.Dispatch(DerelictBuildingEvents.RepairStateChanged, false);
            }
        }
    }

}

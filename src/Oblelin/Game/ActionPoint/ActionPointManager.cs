/*
 * Keeps action points in a stamina limiter object, reading and writing its Value and MaxValue as
 * unsigned counts. Once Init has registered a listener, every NEXT_DAY event refills them to the
 * maximum. Each call to Reset, Set, Add or Spend publishes ON_CHANGED with the previous value, the
 * new value and an event type, even when the value did not change. Deinit removes that listener,
 * so it pairs with Init.
 */
using Oblelin.Engine;

namespace Oblelin.Game.ActionPoint
{
    [InitializableSingleton]
    public class ActionPointManager : Singleton<ActionPointManager>, IInitializable
    {
        private global::Game.General.Scripts.Player.StaminaLimiterLogic m_staminaLimiterLogic = new global::Game.General.Scripts.Player.StaminaLimiterLogic();

        /// <summary>
        /// Replacing the limiter publishes no event, and later reads and writes simply go to the
        /// new object.
        /// </summary>
        public global::Game.General.Scripts.Player.StaminaLimiterLogic StaminaLimiterLogic
        {
            get
            {
                return m_staminaLimiterLogic;
            }

            set
            {
                m_staminaLimiterLogic = value;
            }
        }

        public uint CurrentActionPoints
        {
            get => (uint)StaminaLimiterLogic.Value;
            private set => StaminaLimiterLogic.Value = value;
        }

        public uint MaxActionPoints => (uint)StaminaLimiterLogic.MaxValue;

        public System.Collections.Generic.IEnumerable<System.Type> Dependencies => null;

        System.Threading.Tasks.Task IInitializable.Init()
        {
            Engine.Events.EventBus.AddListener(Game.Phase.PhaseEvents.NEXT_DAY, ResetActionPoint);

            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task Deinit()
        {
            Engine.Events.EventBus.RemoveListener(Game.Phase.PhaseEvents.NEXT_DAY, ResetActionPoint);

            return System.Threading.Tasks.Task.CompletedTask;
        }

        public bool CanSpendActionPoint(uint amount) => CurrentActionPoints >= amount;

        public void ResetActionPoint()
        {
            uint prev = CurrentActionPoints;
            CurrentActionPoints = MaxActionPoints;

            Dispatch(prev, CurrentActionPoints, ActionPointEvent.EventType.Reset);
        }

        public void SetActionPoint(uint value, bool limitedByCurrentMax = true, ActionPointEvent.EventType eventType = ActionPointEvent.EventType.Reset)
        {
            uint prev = CurrentActionPoints;
            // With the cap on, a value above the maximum is clamped: with max 5, a value of 8
            // stores 5. With the cap off, 8 is stored as is.
            CurrentActionPoints = limitedByCurrentMax ? value > MaxActionPoints ? MaxActionPoints : value : value;

            Dispatch(prev, CurrentActionPoints, eventType);
        }

        public void AddActionPoint(uint value, bool limitedByCurrentMax = true)
        {
            // The sum is taken before the cap: holding 3 and adding 4 with max 5 gives 7, then 5,
            // reported as Add.
            value += CurrentActionPoints;
            SetActionPoint(value, limitedByCurrentMax, ActionPointEvent.EventType.Add);
        }

        public void SpendActionPoint(uint amount)
        {
            uint prev = CurrentActionPoints;
            // Only what is held can be taken: holding 2 and spending 5 subtracts 2 and leaves 0,
            // so the unsigned value does not wrap.
            CurrentActionPoints -= GetMaxAvailable(amount);
            CurrentActionPoints = (uint)UnityEngine.Mathf.Max(0.0f, CurrentActionPoints);

            Dispatch(prev, CurrentActionPoints, ActionPointEvent.EventType.Cost);
        }

        public uint GetMaxAvailable(uint amount)
        {
            return (uint)UnityEngine.Mathf.Min(amount, CurrentActionPoints);
        }

        private void Dispatch(uint prev, uint current, ActionPointEvent.EventType eventType)
        {
            var data = new ActionPointEvent.EventData(prev, current, eventType);
            Engine.Events.EventBus.Dispatch(ActionPointEvent.ON_CHANGED, data);
        }
    }
}

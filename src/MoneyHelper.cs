using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.Economy;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// A helper for handling money ECS things, for better multiplayer control.
/// </summary>
public static class MoneyHelper
{
    /// <summary>
    /// Expects exactly one entity with MoneyComponent; the singleton calls throw otherwise.
    /// </summary>
    static EntityQueryWrapper m_moneyQuery = new EntityQueryWrapper(ECS.CreateReadOnlyQuery<MoneyComponent>);

    static Entity MoneySingletonEntity => m_moneyQuery.Query.GetSingletonEntity();
    static MoneyComponent Current => m_moneyQuery.Query.GetSingleton<MoneyComponent>();
    public static ulong CurrentMoney => Current.Value;

    /// <summary>
    /// Check if current money no less than money to test for spending.
    /// </summary>
    /// <param name="money"></param>
    /// <returns></returns>
    public static bool HasEnoughMoney(ulong money)
    {
        return Current.Value >= money;
    }

    /// <summary>
    /// Add money, sending out changed event after money changed.
    /// </summary>
    /// <param name="deltaMoney"></param>
    /// <returns></returns>
    public static bool TryAddMoney(ulong deltaMoney)
    {
        Entity entity = MoneySingletonEntity;
        MoneyComponent data = Current;

        // Written as a subtraction so the overflow check itself cannot overflow; e.g. with 10 left
        // below the max, adding 11 is refused.
        if(ulong.MaxValue - deltaMoney < data.Value)
        {
            Debug.LogWarning($"Money value exceed the max value of ulong.");
            return false;
        }

        // The event carries old and new values, built before the stored value changes.
        var @event = new MoneyEvents.MoneyChangeEvent(data.Value, data.Value + deltaMoney);
        data.Value += deltaMoney;
        ECS.Set(entity, data);
        EventBus.Dispatch(MoneyEvents.MONEY_CHANGED, @event);
        return true;
    }

    /// <summary>
    /// Spend money
    /// </summary>
    /// <param name="deltaMoney"></param>
    /// <returns></returns>
    public static bool TrySpendMoney(ulong deltaMoney)
    {
        Entity entity = MoneySingletonEntity;
        MoneyComponent data = Current;

        // Spending is refused rather than clamped, so the balance never wraps below zero.
        if (deltaMoney > data.Value)
        {
            Debug.LogWarning($"No enough money to spend");
            return false;
        }

        var @event = new MoneyEvents.MoneyChangeEvent(data.Value, data.Value - deltaMoney);
        data.Value -= deltaMoney;
        ECS.Set(entity, data);
        EventBus.Dispatch(MoneyEvents.MONEY_CHANGED, @event);
        return true;
    }

    /// <summary>
    /// Force setting the money
    /// </summary>
    /// <param name="money"></param>
    public static void SetMoney(ulong money)
    {
        Entity entity = MoneySingletonEntity;
        MoneyComponent data = Current;
        ECS.Set(entity, new MoneyComponent() { Value = money });
        var @event = new MoneyEvents.MoneyChangeEvent(data.Value, money);
        EventBus.Dispatch(MoneyEvents.MONEY_CHANGED, @event);
    }
}

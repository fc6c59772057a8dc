/*
 * Counts base-camp activity: weapons sold, weapons bought and employees hired. Enable subscribes
 * three handlers on EventBus and Disable removes the same three, so counting only happens between
 * the two calls. Each handler adds to its counter and then dispatches the new total on a
 * TelemetryEvents channel. Serialize hands back this live object, and Deserialize copies the
 * counters from another instance of the same class. Clear sets the counters to zero without
 * dispatching anything, so listeners are not told of the reset.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Unity.Entities;
using Oblelin.Game.Visitor;
using UnityEngine;
using Unity.Properties;

namespace Oblelin.Game
{
    public class BaseTelemetryData : ITelemetryData
    {
        /// <summary>
        /// CreateProperty makes these private counters visible to Unity.Properties, for example for
        /// UI data binding.
        /// </summary>
        [CreateProperty]
        private int m_weaponsSoldCount = 0;
        [CreateProperty]
        private int m_weaponsBoughtCount = 0;
        [CreateProperty]
        private int m_employeesHiredCount = 0;

        public int WeaponsSoldCount => m_weaponsSoldCount;
        public int WeaponsBoughtCount => m_weaponsBoughtCount;
        public int EmployeesHiredCount => m_employeesHiredCount;

        /// <summary>
        /// Any other type, including null, logs an error and leaves the current counts unchanged.
        /// </summary>
        public void Deserialize(object data)
        {
            if (data is BaseTelemetryData baseTelemetryData)
            {
                m_weaponsSoldCount = baseTelemetryData.WeaponsSoldCount;
                m_weaponsBoughtCount = baseTelemetryData.WeaponsBoughtCount;
                m_employeesHiredCount = baseTelemetryData.EmployeesHiredCount;
            }
            else
            {
                Debug.LogError("Invalid Base Telemetry Data");
            }
        }

        public void Disable()
        {
            EventBus.RemoveListener<ItemQuantity>(ShopEvents.ON_WEAPON_SOLD, OnWeaponSold);
            EventBus.RemoveListener<ItemQuantity>(MerchantEvents.ON_WEAPON_BOUGHT, OnWeaponBought);
            EventBus.RemoveListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnEmployeeHired);
        }

        public void Enable()
        {
            EventBus.AddListener<ItemQuantity>(ShopEvents.ON_WEAPON_SOLD, OnWeaponSold);
            EventBus.AddListener<ItemQuantity>(MerchantEvents.ON_WEAPON_BOUGHT, OnWeaponBought);
            EventBus.AddListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnEmployeeHired);
        }

        private void OnWeaponSold(ItemQuantity itemQuantity)
        {
            // Adds the sold quantity rather than one per event. If 5 have been sold so far, a sale
            // of 3 makes the count 8, and 8 is dispatched.
            m_weaponsSoldCount += itemQuantity.Quantity;
            EventBus.Dispatch(TelemetryEvents.ON_WEAPONS_SOLD_INCREASED, m_weaponsSoldCount);
        }

        private void OnWeaponBought(ItemQuantity itemQuantity)
        {
            m_weaponsBoughtCount += itemQuantity.Quantity;
            EventBus.Dispatch(TelemetryEvents.ON_WEAPONS_BOUGHT_INCREASED, m_weaponsBoughtCount);
        }

        private void OnEmployeeHired((Entity, VisitorHireType) eventData)
        {
            // Only hires of type EmployeeConsoleHire are counted. Other hire types are ignored.
            if (eventData.Item2 == VisitorHireType.EmployeeConsoleHire)
            {
                m_employeesHiredCount++;
                EventBus.Dispatch(TelemetryEvents.ON_EMPLOYEES_HIRED_INCREASED, m_employeesHiredCount);
            }
        }

        public object Serialize()
        {
            // Returns the live instance, so later events keep changing the object that was
            // returned.
            return this;
        }

        public void Clear()
        {
            m_weaponsSoldCount = 0;
            m_weaponsBoughtCount = 0;
            m_employeesHiredCount = 0;
        }
    }
}

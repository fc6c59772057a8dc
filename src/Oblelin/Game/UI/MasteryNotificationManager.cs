/*
 * Shows a pop-up in a list each time the player entity receives weapon or non-combat mastery
 * points. After every zone load that has a player, it calls Setup with the player entity;
 * OnDataSet registers the two mastery event handlers on that entity's event context, and
 * OnDataRelease removes them. Each event builds a MasteryChangeData, adds an element to the list
 * view and shows it. When the element reports that showing has ended, the manager detaches from
 * it, hides it and removes it with animation. Points earned while the world map is the current
 * screen produce no pop-up.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.UI.WorldMap;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MasteryNotificationManager : DataReceiver<Entity>
    {
        /// <summary>
        /// Payload for one pop-up: the display info for the mastery and the number of points gained
        /// in that event.
        /// </summary>
        [Serializable]
        public struct MasteryChangeData
        {
            public GlobalUIConfig.MasteryInfo MasteryInfo;
            public float ChangeValue;
        }
        
        [SerializeField] private ListView m_listView;
        [SerializeField] private MasteryNotificationElement m_masteryNotificationPrefab;
        
        private PlayerCharacterLogic m_playerCharacterLogic;
        
        private void OnEnable()
        {
            // OnDisable leaves the list untouched, so elements left from an earlier activation are
            // cleared here.
            Clear();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);
        }

        private void OnDisable()
        {
                 EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);
        }

        private void OnAfterZoneLoad(Zone zone)
        {
            // The out value is discarded; this only checks that a player exists before the player
            // entity is read.
            if(Singleton<GameData>.Instance.TryGetPlayer(out _))
            {
                Setup(Singleton<GameData>.Instance.PlayerEntity);
            }
        }

        private void AddMasteryNotification(GlobalUIConfig.MasteryInfo masteryInfo, float value)
        {
            // While blocked, the notification is dropped rather than queued, so it never appears
            // later.
            if(!CanShowNotification())
            {
                return;
            }
            
            var masteryNotificationElement = m_listView.Add(m_masteryNotificationPrefab, false);
            var data = new MasteryChangeData
            {
                MasteryInfo = masteryInfo,
                ChangeValue = value
            };
            masteryNotificationElement.Setup(data);
            // The handler is attached before Show is called, so the element's end is reported back
            // to this manager.
            masteryNotificationElement.OnShowEnd += OnElementShowEnd;
            masteryNotificationElement.Show(default);
        }

        private bool CanShowNotification()
        {
            return !UIManager.IsCurrent<WorldMapUI>();
        }

        private void WeaponMasteryPointsReceived(ValueTuple<Entity, WeaponType, float> args)
        {
            // The entity in args.Item1 is ignored; the lookup always uses the current player
            // entity from GameData.
            var entityData = MasteryDataHelper.GetMasteryUIData(Singleton<GameData>.Instance.PlayerEntity, args.Item2);
            
            AddMasteryNotification(entityData.Info, args.Item3);
        }

        private void NonCombatMasteryPointsReceived(ValueTuple<Entity, NonCombatMasteryType, float> args)
        {
            // As with weapon mastery, the lookup uses the current player entity and not
            // args.Item1.
            var entityData = MasteryDataHelper.GetMasteryUIData(Singleton<GameData>.Instance.PlayerEntity, args.Item2);

            AddMasteryNotification(entityData.Info, args.Item3);
        }

        private void OnElementShowEnd(MasteryNotificationElement element)
        {
            // The handler is detached before the element is hidden and removed, so this cleanup
            // runs once per subscription.
            element.OnShowEnd -= OnElementShowEnd;
            element.Hide(default);
            m_listView.Remove(element, instant: false);
        }

        private void Clear()
        {
            m_listView.Clear();
        }

        protected override void OnDataSet(Entity data)
        {
            // Handlers are registered on the entity's event context rather than on the global bus.
            EventBus.WithContext(data).AddListener<(Entity, NonCombatMasteryType, float)>(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, NonCombatMasteryPointsReceived);
            EventBus.WithContext(data).AddListener<(Entity, WeaponType, float)>(MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED, WeaponMasteryPointsReceived);
        }

        protected override void OnDataRelease(Entity data)
        {
                        // These calls must use the same event keys, tuple types and handlers as
                        // OnDataSet, or the removals will not match the registrations.
                        EventBus.WithContext(data).RemoveListener<(Entity, NonCombatMasteryType, float)>(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, NonCombatMasteryPointsReceived);
                        EventBus.WithContext(data).RemoveListener<(Entity, WeaponType, float)>(MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED, WeaponMasteryPointsReceived);
        }

        protected override bool IsValid(Entity data)
        {
            // Data for an entity that no longer exists is rejected.
            return data.Exists();
        }
    }
}

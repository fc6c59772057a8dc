/*
 * Keeps minimap markers in step with the AI characters that are alive and shown in the current
 * zone. On enable, and again after each zone load, it rebuilds from the combat manager's character
 * list, keeping only living AI characters. Between rebuilds it adds a marker when a character
 * becomes ready or shown, and removes one when a character dies or hides. Markers are cleared
 * before a zone unloads and when the component is disabled, and listeners are added and removed in
 * matching pairs.
 */
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(ListView))]
    public class MinimapEnemiesUI : MinimapMarkerDrawer<BaseCharacterLogic, MinimapEnemyMarkerUI>
    {
        private void OnEnable()
        {
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.READY, OnEnemySpawn);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.DEATH, RemoveMarker);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.SHOW, OnEnemySpawn);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.HIDE, RemoveMarker);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);

            // The combat manager may not exist yet, so the initial rebuild is skipped then; the
            // next zone load event performs it.
            if (CombatManager.Instance != null)
            {
                Initialize(CombatManager.Instance.Characters,
                           (c) => !c.Damageable.IsDead && c is AICharacterLogic);
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.READY, OnEnemySpawn);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.DEATH, RemoveMarker);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.SHOW, OnEnemySpawn);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.HIDE, RemoveMarker);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);

            Clear();
        }

        /// <summary>
        /// Handles both READY and SHOW, so a character that is hidden and later shown gets its
        /// marker back.
        /// </summary>
        private void OnEnemySpawn(BaseCharacterLogic character)
        {
            // Only AI characters get markers, which matches the rebuild filter; removal on death
            // or hide has no such check.
            if (character is AICharacterLogic aiCharacterLogic)
                AddMarker(character);
        }

        private void OnZoneLoaded(Zone zone)
        {
            if (CombatManager.Instance != null)
            {
                // Same filter as OnEnable.
                Initialize(CombatManager.Instance.Characters,
                           (c) => !c.Damageable.IsDead && c is AICharacterLogic);
            }
        }

        /// <summary>
        /// Runs before the zone unloads, so the old zone's markers are gone before its characters
        /// are torn down.
        /// </summary>
        private void OnZoneUnloaded(Zone zone)
        {
            Clear();
        }

        protected override Vector3 GetTargetPosition(BaseCharacterLogic target)
        {
            return target.transform.position;
        }

        /// <summary>
        /// Only a null check; dead characters are kept out by the rebuild filter and by the DEATH
        /// removal.
        /// </summary>
        protected override bool IsValid(BaseCharacterLogic target)
        {
            return target != null;
        }
    }
}

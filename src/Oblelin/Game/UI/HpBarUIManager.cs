/*
 * Manages floating health bars for non-player characters. Event bus listeners keep a list of live
 * characters (READY adds, DEATH removes) and a set of characters whose bars are hidden; on enable,
 * characters already listed by the combat manager are added too. Each LateUpdate recomputes the
 * camera frustum. Every live character then gets a bar if its collider bounds are in view, or
 * loses it when out of view, lacking a Damageable, or set as the context kill target. Finally
 * every bar is repositioned. Zone unload and disable clear everything instantly.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.General.Scripts.Player.Base;

namespace Oblelin.Game.UI
{
    public class HpBarUIManager : UIWidget
    {
        [SerializeField] Vector3 m_hpBarOffset = new Vector3(0, 100, 0);

        /// <summary>
        /// Candidates for a bar; a character stays listed here whether or not it currently has one.
        /// </summary>
        List<BaseCharacterLogic> m_liveCharacters = new List<BaseCharacterLogic>();
        /// <summary>
        /// Every bar that currently exists; repositioned each LateUpdate and emptied by
        /// InstantlyClearAll.
        /// </summary>
        List<BillboardHealthBarUI> m_healthBars = new List<BillboardHealthBarUI>();

        /// <summary>
        /// Whether a character has a key here decides whether a new bar is spawned for it.
        /// </summary>
        Dictionary<BaseCharacterLogic, BillboardHealthBarUI> m_instancesDict =
            new Dictionary<BaseCharacterLogic, BillboardHealthBarUI>();

        /// <summary>
        /// Characters hidden by the HIDE event, kept even while they have no bar so that a bar
        /// spawned later starts invisible.
        /// </summary>
        HashSet<BaseCharacterLogic> m_hiddenCharacters = new HashSet<BaseCharacterLogic>();

        /// <summary>
        /// Reused buffer for the six camera frustum planes, refilled each LateUpdate.
        /// </summary>
        Plane[] m_frustrumPlanes = new Plane[6];

        [SerializeField] ListView m_instanceContainer;
        [SerializeField] BillboardHealthBarUI m_prefab;

        void OnEnable()
        {
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.READY, OnCharacterSpawned);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.DEATH, OnCharacterDespawned);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.HIDE, HideCharacterHpBar);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.SHOW, ShowCharacterHpBar);

            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnload);

            // Also tracks characters that became ready before these listeners were added.
            SpawnExisting();
        }

        void OnDisable()
        {
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.READY, OnCharacterSpawned);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.DEATH, OnCharacterDespawned);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.HIDE, HideCharacterHpBar);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.SHOW, ShowCharacterHpBar);

            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnload);
            InstantlyClearAll();
        }

        void OnZoneUnload(Zone zone)
        {
            InstantlyClearAll();
        }

        private void SpawnExisting()
        {
            if (CombatManager.Instance == null)
                return;
            foreach (var character in CombatManager.Instance.Characters)
            {
                // Skips characters that already own a bar.
                if (!m_instancesDict.ContainsKey(character))
                    OnCharacterSpawned(character);
            }
        }

        void InstantlyClearAll()
        {
            // Runs backwards because ClearInstance removes each bar from m_healthBars during the
            // loop.
            for (int i = m_healthBars.Count - 1; i >= 0; i--)
            {
                var hpBar = m_healthBars[i];
                ClearInstance(hpBar, true);
            }

            m_liveCharacters.Clear();
            m_instancesDict.Clear();
            m_hiddenCharacters.Clear();
        }

        public void OnCharacterSpawned(BaseCharacterLogic character)
        {
            // The character tagged Player never gets a billboard bar.
            if (character.tag == "Player")
                return;

            m_liveCharacters.Add(character);
        }

        public void OnCharacterDespawned(BaseCharacterLogic character)
        {
            m_liveCharacters.Remove(character);
            // Also drops the hidden flag so the set keeps no entry for a dead character.
            m_hiddenCharacters.Remove(character);

            if (m_instancesDict.TryGetValue(character, out var inst))
            {
                // Uses the non-instant path, unlike zone unload and disable.
                ClearInstance(inst);
                m_instancesDict.Remove(character);
            }
        }

        public void SpawnCharacterHPBar(BaseCharacterLogic character)
        {
            // Unity's bool conversion treats a destroyed character like null, so no bar is made
            // for it or when there is no main camera.
            if (!UIUtility.MainCamera || !character)
            {
                return;
            }

            // The bar binds to the Damageable via an `as` cast, so a Damageable that is not an
            // EnemyDamageable is bound as null.
            if (character.Damageable != null)
            {
                BillboardHealthBarUI inst = m_instanceContainer.Add(m_prefab, false);
                inst.transform.localPosition = Vector3.zero;
                inst.Setup(character.transform, m_hpBarOffset);
                inst.Bind(character.Damageable as EnemyDamageable);
                inst.ShowInstant();

                // Dictionary.Add throws on a duplicate key; UpdateCharacterAtIndex checks
                // ContainsKey before calling.
                m_instancesDict.Add(character, inst);
                m_healthBars.Add(inst);

                // Applies an earlier HIDE for this character instantly, so the new bar does not
                // appear and then vanish.
                inst.SetInvisible(m_hiddenCharacters.Contains(character), true);
                inst.UpdatePosition();
            }
        }

        /// <summary>
        /// Unbinds, hides and removes the bar from the container and the list; removing the
        /// dictionary entry is left to the caller.
        /// </summary>
        void ClearInstance(BillboardHealthBarUI hpBarInstance, bool instant = false)
        {
            hpBarInstance.Unbind();
            hpBarInstance.SetVisibility(false, instant);
            m_instanceContainer.Remove(hpBarInstance, instant);
            m_healthBars.Remove(hpBarInstance);
        }

        void RemoveInstance(BaseCharacterLogic character)
        {
            if (m_instancesDict.TryGetValue(character, out var inst))
            {
                ClearInstance(inst);
                m_instancesDict.Remove(character);
            }
        }

        void LateUpdate()
        {
            var cam = UIUtility.MainCamera;

            if (cam == null)
            {
                return;
            }

            // The planes are computed once per frame and shared by every visibility test below.
            GeometryUtility.CalculateFrustumPlanes(cam, m_frustrumPlanes);

            // Caching the count is safe because character updates add or remove bars but never
            // change m_liveCharacters.
            var charsCount = m_liveCharacters.Count;
            for (int i = 0; i < charsCount; i++)
            {
                UpdateCharacterAtIndex(i);
            }

            // Read after the character loop, so bars spawned this frame are positioned in the same
            // frame.
            var hpBarsCount = m_healthBars.Count;
            for (int i = 0; i < hpBarsCount; i++)
            {
                UpdateBarAtIndex(i);
            }
        }

        private void UpdateCharacterAtIndex(int index)
        {
            var character = m_liveCharacters[index];

            // A character without a Damageable never gets a bar.
            if (character.Damageable == null)
            {
                RemoveInstance(character);
                return;
            }

            // While the context health bar's kill target is this character's health, the billboard
            // bar is removed.
            if (ContextHealthBarVolume.CurrentTargetType == ContextHealthBarVolume.TargetType.Kill &&
                ContextHealthBarVolume.CurrentTarget == character.Damageable.HealthLogic)
            {
                RemoveInstance(character);
                return;
            }

            // Visibility comes from the Damageable collider's world bounds against the frustum,
            // not from the character's pivot.
            bool visible = GeometryUtility.TestPlanesAABB(m_frustrumPlanes, character.Damageable.Collider.bounds);

            if (!visible)
            {
                RemoveInstance(character);
                return;
            }

            if (visible)
            {
                if (!m_instancesDict.ContainsKey(character))
                    SpawnCharacterHPBar(character);
            }
        }

        private void UpdateBarAtIndex(int index)
        {
            var bar = m_healthBars[index];
            // Bars made invisible by HIDE are still in the list and keep being repositioned.
            bar.UpdatePosition();
        }

        public void HideCharacterHpBar(BaseCharacterLogic creature)
        {
            // Recorded even when no bar exists yet, so the next spawned bar starts invisible.
            m_hiddenCharacters.Add(creature);
            if (m_instancesDict.TryGetValue(creature, out var bar))
            {
                // Animated here, unlike the instant hide applied when a bar is spawned.
                bar.SetInvisible(true, false);
            }
        }

        public void ShowCharacterHpBar(BaseCharacterLogic creature)
        {
            m_hiddenCharacters.Remove(creature);
            if (m_instancesDict.TryGetValue(creature, out var bar))
            {
                bar.SetInvisible(false, false);
            }
        }
    }
}

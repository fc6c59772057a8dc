/*
 * Turns combat events into floating popups above the things they concern. Global damage and heal
 * events, status events from the player's damageable and, when enabled, destructible damage events
 * each build a CombatPopupData whose position callback follows the target. ShowEventPopup picks a
 * prefab by target mask and popup type, spawns it in the list view and starts its countdown.
 * LateUpdate then moves live popups each frame and removes those whose countdown has ended. All
 * countdowns share one cancellation source that lives from OnEnable to OnDisable.
 */
using System.Collections.Generic;
using System.Threading;
using Oblelin.Engine.UI;
using I2.Loc;
using Oblelin.Game.AI;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.AI.Scripts;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CombatDamageUI : MonoBehaviour
    {
        /// <summary>
        /// Maps a group of target kinds to the popup prefab used for each popup type; a prefab left
        /// empty means no popup of that type is shown for those targets.
        /// </summary>
        [System.Serializable]
        private struct TargetSetup
        {
            public TargetBitMask TargetMask;
            public CombatPopup Healing;
            public CombatPopup Damage;
            public CombatPopup CriticalDamage;
            public CombatPopup Status;
        }

        [SerializeField] private ListView m_instanceContainer;
        /// <summary>
        /// ShowEventPopup searches these in order, and when several entries cover a target mask,
        /// the last one wins.
        /// </summary>
        [SerializeField] private TargetSetup[] m_prefabs;
        /// <summary>
        /// Random screen-space offsets in pixels for damage numbers, used unless the damaged
        /// character's settings supply their own range.
        /// </summary>
        [SerializeField] private RangeFloat m_damageRandomOffsetX = new RangeFloat(-30, 30);
        [SerializeField] private RangeFloat m_damageRandomOffsetY = new RangeFloat(-30, 30);
        /// <summary>
        /// World offset added above every damaged target before the random screen shift, not only
        /// above the player.
        /// </summary>
        [SerializeField] private Vector3 m_playerDamageOffset = new Vector3(0, 2, 0);
        /// <summary>
        /// Status popups use their own offset and ranges; because the Y range starts at 0, they
        /// never drift below the offset point.
        /// </summary>
        [SerializeField] private RangeFloat m_statusEffectRandomOffsetX = new RangeFloat(-50, 50);
        [SerializeField] private RangeFloat m_statusEffectRandomOffsetY = new RangeFloat(0, 50);
        [SerializeField] private Vector3 m_statusEffectOffset = new Vector3(0, 2, 0);
        /// <summary>
        /// When set, OnEnable also listens for destructible damage and resolves the DESTRUCTIBLE
        /// mask used to pick their prefabs.
        /// </summary>
        [SerializeField] private bool m_showDestructibleDamage;
        
        /// <summary>
        /// Every spawned popup stays here until LateUpdate sees its countdown end, so OnEnable can
        /// restart countdowns on popups that outlived a disable.
        /// </summary>
        private List<CombatPopup> m_combatPopupInstances = new List<CombatPopup>();
        private TargetBitMask m_destructibleBitMask;
        private CancellationTokenSource m_storeImmediateToken;
        /// <summary>
        /// Cached so OnDisable removes the status listeners from the same damageable they were
        /// added to.
        /// </summary>
        private BaseDamageable m_playerDamageable;
        
        private void OnEnable()
        {
            // A fresh source is made on every enable because OnDisable disposes the old one.
            // Countdowns started before a disable are cancelled with it and restarted here.
            m_storeImmediateToken = new CancellationTokenSource();
            foreach (var popup in m_combatPopupInstances)
                popup.StartCountdown(m_storeImmediateToken.Token);

            // Status popups are wired only to the player's damageable; if it is missing, no status
            // popups appear, while damage and heal popups still do.
            m_playerDamageable = Singleton<GameData>.Instance.Player.GetComponent<PlayerCharacterLogic>().Damageable;
            if (m_playerDamageable)
            {
                // Activation and later triggers of a status effect share one handler, so both show
                // a popup.
                EventBus.WithContext(m_playerDamageable)
                    .AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);

                EventBus.WithContext(m_playerDamageable)
                    .AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_TRIGGERED, OnStatusAttached);
            }
                
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnBaseDamageEvent);
            EventBus.AddListener<BaseHealEventArgs>(HealEvent.HEAL_EVENT, OnHealthRestored);
            if (m_showDestructibleDamage)
            {
                m_destructibleBitMask = TargetBitMask.GetMask("DESTRUCTIBLE");
                EventBus.AddListener<DestructiblesDamageEventArgs>(DamageEvent.DESTRUCTIBLES_DAMAGE_EVENT, OnDestructiblesDamageEvent);
            }
        }

        private void OnDisable()
        {
            // Cancelling stops pending popup countdowns, so popups left alive keep IsLiving true
            // until OnEnable restarts their countdowns.
            m_storeImmediateToken.Cancel();
            m_storeImmediateToken.Dispose();
            m_storeImmediateToken = null;
            
            EventBus.RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnBaseDamageEvent);
            EventBus.RemoveListener<BaseHealEventArgs>(HealEvent.HEAL_EVENT, OnHealthRestored);
            if (m_playerDamageable)
            {
                EventBus.WithContext(m_playerDamageable)
                    .RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);

                EventBus.WithContext(m_playerDamageable)
                    .RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_TRIGGERED, OnStatusAttached);
            }
            EventBus.RemoveListener<DestructiblesDamageEventArgs>(DamageEvent.DESTRUCTIBLES_DAMAGE_EVENT, OnDestructiblesDamageEvent);
        }

        /// <summary>
        /// Shifts a world point by a random amount on screen. The point goes to screen space, gets
        /// each range's Random value added in pixels, and returns to world space at the same depth.
        /// With the default damage ranges a number lands up to 30 pixels off in each direction, so
        /// several hits in a row rarely stack exactly.
        /// </summary>
        private Vector3 GetNoOverlapPosition(Vector3 originalPosition, RangeFloat randomRangeX, RangeFloat randomRangeY)
        {
            var camera = UIUtility.MainCamera;
            
            var position = camera.WorldToScreenPoint(originalPosition);
            position += new Vector3(randomRangeX.Random, randomRangeY.Random);
            return camera.ScreenToWorldPoint(position);
        }

        private void OnBaseDamageEvent(BaseDamageEventArgs args)
        {
            // Without a main camera the screen-space conversion below cannot run, so the event is
            // dropped.
            if (Oblelin.Engine.UI.UIUtility.MainCamera == null)
                return;

            var damageable = args.Damageable;

            var damagePosition = args.Damageable.transform.position;
            
            var position = damagePosition + m_playerDamageOffset;

            var rangeX = m_damageRandomOffsetX;
            var rangeY = m_damageRandomOffsetY;
            // Characters whose settings flag a custom range override the default offsets; other
            // damageables keep this component's ranges.
            if (Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(damageable, out var baseCharacter))
            {
                var config = baseCharacter.SettingsConfig;
                if (config.IsCustomDamageTextRange)
                {
                    rangeX = config.DamageTextRangeX;
                    rangeY = config.DamageTextRangeY;
                }
            }

            position = GetNoOverlapPosition(position, rangeX, rangeY);
            
            // Only the offset from the target is kept, so the popup follows the target as it moves
            // instead of staying where the hit happened.
            var relative = (position - damagePosition);

            var damage = args.DamageToHealth;
            // Hits that took no health show nothing.
            if (damage <= 0f) 
                return;
            
            // Critical hits use the critical prefab. The amount is rounded up, so 3.2 shows as 4.
            // The validity callback lets LateUpdate stop moving the popup once the damageable is
            // destroyed.
            ShowEventPopup(
                new CombatPopupData(
                    args.Critical ? CombatPopupData.PopupType.Critical : CombatPopupData.PopupType.Damage,
                    Mathf.CeilToInt(damage).ToString(),
                    StatusEffectType.NONE,
                    () => damageable.transform.position + relative,
                    () => damageable != null
                    ), damageable.TargetMask);
        }

        private void OnHealthRestored(BaseHealEventArgs evt)
        {
            var damageable = evt.Damageable;

            var healing = evt.Healing;

            // Heal popups sit one unit above the target with no random offset, and the amount is
            // rounded up.
            var popupData = new CombatPopupData(CombatPopupData.PopupType.Heal, Mathf.CeilToInt(healing).ToString(),
                StatusEffectType.NONE, () => damageable.transform.position + Vector3.up, () => damageable != null);
            
            ShowEventPopup(popupData, damageable.TargetMask);
        }

        private void OnStatusAttached(BaseStatusEffectEventArgs args)
        {
            // Effects of type NONE have no text or icon to show, so they are skipped.
            if (args.StatusEffectType == StatusEffectType.NONE)
                return;
            
            var damageable = args.BaseDamageable;
            var damagePosition = args.BaseDamageable.transform.position;
            
            var position = damagePosition + m_statusEffectOffset;
            
            position = GetNoOverlapPosition(position, m_statusEffectRandomOffsetX, m_statusEffectRandomOffsetY);
            
            var relative = (position - damagePosition);

            // The text is left empty because CombatPopup replaces it with the status effect's own
            // text and icon.
            var popupData = new CombatPopupData(CombatPopupData.PopupType.Status, 
                string.Empty,
                args.StatusEffectType,
                () => damageable.transform.position + relative, () => damageable != null);
            
            ShowEventPopup(popupData, damageable.TargetMask);
        }
        
        private void OnDestructiblesDamageEvent(DestructiblesDamageEventArgs args)
        {
            var position = args.Position;
            // A destructible is tracked by a fixed point, so its popup never moves and its
            // validity check always passes.
            var popupData = new CombatPopupData(CombatPopupData.PopupType.Damage,
                Mathf.CeilToInt(args.Damage).ToString(),
                StatusEffectType.NONE, () => position, () => true);
            ShowEventPopup(popupData, m_destructibleBitMask);
        }
        
        private void ShowEventPopup(CombatPopupData combatPopupData, TargetBitMask targetMask)
        {
            if (Camera.main == null)
                return;

            CombatPopup prefab = null;
            // An entry matches when every bit of the target's mask is also set in the entry's
            // mask. With an entry mask of 0b0110, a target mask of 0b0010 matches and 0b1010 does
            // not. The loop does not stop at a match, so later matches replace earlier ones.
            foreach (var target in m_prefabs)
            {
                if ((targetMask | target.TargetMask) == target.TargetMask)
                {
                    prefab = (combatPopupData.Type) switch
                    {
                        CombatPopupData.PopupType.Damage => target.Damage,
                        CombatPopupData.PopupType.Critical => target.CriticalDamage,
                        CombatPopupData.PopupType.Heal => target.Healing,
                        CombatPopupData.PopupType.Status => target.Status,
                        _ => null
                    };
                }
            }

            // If no entry matches, or the matching entry has no prefab for this popup type,
            // nothing is shown.
            if (prefab == null)
                return;
            
            var combatPopup = m_instanceContainer.Add(prefab);
            // Reset to the container's origin before Setup and UpdatePosition place it over the
            // target, so the first frame already shows it in place.
            combatPopup.transform.localPosition = Vector3.zero;
            m_combatPopupInstances.Add(combatPopup);
            combatPopup.Setup(combatPopupData);
            combatPopup.UpdatePosition();
            // The shared token lets OnDisable cancel this countdown together with all others.
            combatPopup.StartCountdown(m_storeImmediateToken.Token);
        }

        /// <summary>
        /// Clears the popup's content, takes it out of the list view and drops it from the tracked
        /// list; instant is passed to both the clear and the removal.
        /// </summary>
        private void ClearInstance(CombatPopup popupInstance, bool instant = false)
        {
            popupInstance.Clear(instant, AnimationFactory.None);
            m_instanceContainer.Remove(popupInstance, instant);
            m_combatPopupInstances.Remove(popupInstance);
        }

        private void LateUpdate()
        {
            var instancesCount = m_combatPopupInstances.Count;
            // Expired popups are gathered first and removed after the loop, because ClearInstance
            // removes from the list being indexed.
            var removeList = new List<CombatPopup>();
            for (int i = 0; i < instancesCount; i++)
            {
                var popupInstance = m_combatPopupInstances[i];
                if (!popupInstance.IsLiving)
                {
                    removeList.Add(popupInstance);
                    continue;
                }

                var data = popupInstance.Data;
                // A popup whose target is gone stays where it last was until its countdown ends,
                // since its position callback would read a destroyed transform.
                if (!data.IsValid())
                    continue;

                popupInstance.UpdatePosition();
            }

            foreach (var popupInstance in removeList)
            {
                ClearInstance(popupInstance);
            }
        }
    }
}

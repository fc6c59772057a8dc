/*
 * Keeps the player's buff and debuff lists in sync with status-effect events on the player's
 * damageable. Setting data clears the lists and subscribes to activation, detachment and death;
 * releasing data clears and unsubscribes the same handlers. Activation adds an item prefab to the
 * buff or debuff list and records it in a map keyed by the effect object, and detachment uses that
 * map to hide and remove the matching item from the right list.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BuffDebuffUI : DataWidget<PlayerCharacterLogic>
    {
        /// <summary>
        /// Remembers which list an item went into, so detachment removes it from that list without
        /// checking the group again.
        /// </summary>
        private struct ItemInstance
        {
            public ListView             Container;
            public BuffDebuffItemUI     Instance;
        }
        
        [SerializeField] private BuffDebuffItemUI m_prefab;
        [SerializeField] private ListView m_buffList;
        [SerializeField] private ListView m_debuffList;
        
        Dictionary<IStatusEffect, ItemInstance> m_instances      = new Dictionary<IStatusEffect, ItemInstance>();
        
        protected override void OnDataRelease(PlayerCharacterLogic data)
        {
            ClearAll();
            EventBus.WithContext(Data.Damageable).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);
            EventBus.WithContext(Data.Damageable).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_DEATTACHED, OnStatusDeattached);
            data.Damageable.DeathEvent -= ClearAll;
        }
        
        protected override void OnDataSet(PlayerCharacterLogic data)
        {
            // Clearing before subscribing drops items left from a previously bound player.
            ClearAll();
            EventBus.WithContext(Data.Damageable).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);
            EventBus.WithContext(Data.Damageable).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_DEATTACHED, OnStatusDeattached);
            // On death every item is dropped at once rather than waiting for each effect's detach
            // event.
            data.Damageable.DeathEvent += ClearAll;
        }

        private void ClearAll()
        {
            m_buffList.Clear();
            m_debuffList.Clear();
            m_instances.Clear();
        }

        private void OnStatusAttached(BaseStatusEffectEventArgs evt)
        {
            // Dead targets and effects of type NONE get no icon.
            if (evt.BaseDamageable.IsDead || evt.StatusEffectType == StatusEffectType.NONE)
            {
                return;
            }

            if (evt.StatusEffect == null)
            {
                Debug.LogError("Status effect cant be null.");
                return;
            }

            // Any group other than BUFF lands in the debuff list.
            ListView list = evt.StatusEffectGroupType == StatusEffectGroupType.BUFF ? m_buffList : m_debuffList;

            BuffDebuffItemUI instance = list.Add<BuffDebuffItemUI>(m_prefab);
            instance.Setup(new StatusEffectInfo(){StatusEffect = evt.StatusEffect, Type = evt.StatusEffectType, GroupType = evt.StatusEffectGroupType});

            // Dictionary.Add throws ArgumentException if the same effect object is activated again
            // before it detaches.
            m_instances.Add(evt.StatusEffect, new ItemInstance(){Container = list,  Instance = instance});
        }

        private void OnStatusDeattached(BaseStatusEffectEventArgs evt)
        {
            // Detach events for effects never shown, or already cleared by death, find no entry
            // and are ignored.
            if (m_instances.TryGetValue(evt.StatusEffect, out ItemInstance instance))
            {
                instance.Instance.Hide();
                instance.Container.Remove(instance.Instance);
                m_instances.Remove(evt.StatusEffect);
            }
        }
        
    }
}

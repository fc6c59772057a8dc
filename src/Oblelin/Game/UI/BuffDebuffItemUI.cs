/*
 * Shows one active status effect as an icon with a cooldown display and a negative/positive visual
 * state. When data is set it looks up the icon in the global UI config, dispatches the IsNegative
 * bit at once, and pushes the initial cooldown fraction. After that, Update refreshes the cooldown
 * every frame while the data still holds an effect.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class BuffDebuffItemUI : DataWidget<StatusEffectInfo>, IUICustomEventProvider
    {
        private enum State
        {
            IsNegative = 1 << 20,
        }
        
        [SerializeField] Image m_icon;
        [SerializeField] FloatBehaviour.DispatchList m_cooldownViews;
        
        public System.Type AdditionalEvents 
            => typeof(State); 

        protected override void OnDataRelease(StatusEffectInfo data)
        {
        }

        protected override void OnDataSet(StatusEffectInfo data)
        {
            LocalizedString   text;
            Sprite          sprite;
            bool            isNegative;
            if (GlobalUIConfig.Instance.TryGetStatusEffectData(data.Type, out text, out sprite, out isNegative))
            {
                // If the lookup fails the sprite is left as it was.
                m_icon.sprite = sprite;
            }

            // The config's out flag says whether the effect is positive, so its negation sets the
            // IsNegative bit.
            m_dispatcher.Dispatch((UIEventMask)State.IsNegative, !isNegative, true);
            // Instant, so a reused item snaps to the new effect's remaining time without animating
            // from the old value.
            UpdateCooldown(true);
        }

        private void Update()
        {
            if (Data.StatusEffect != null)
                UpdateCooldown(false);
        }

        private void UpdateCooldown(bool instant)
        {
            // Fraction of lifetime remaining, e.g. TimeRemain 3 of LifeTime 10 gives 0.3, falling
            // toward 0 as the effect expires.
            float normalized = Data.StatusEffect.TimeRemain / Data.StatusEffect.LifeTime;
            m_cooldownViews.Dispatch(normalized, instant);
        }
    }
}

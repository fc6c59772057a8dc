/*
 * Defines the data behind one floating combat popup and the popup itself. The data carries the
 * type, the text, the status effect and two callbacks that report where the popup should be and
 * whether its target still exists. The popup shows text or a status icon and follows the position
 * callback when told to. It marks itself no longer living after its animation length or when its
 * data is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct CombatPopupData
    {
        public enum PopupType
        {
            Damage,
            Status,
            Critical,
            Heal,
        }

        public PopupType Type;
        public string Text;
        public StatusEffectType StatusEffectType;
        /// <summary>
        /// Called every time the popup moves, so the popup can follow a target.
        /// </summary>
        public Func<Vector3> GetPosition;
        public Func<bool> IsValid;

        public CombatPopupData(PopupType type, string text, StatusEffectType statusEffectType, Func<Vector3> getPosition, Func<bool> isValid)
        {
            Type = type;
            Text = text;
            StatusEffectType = statusEffectType;
            GetPosition = getPosition;
            IsValid = isValid;
        }
    }

    public class CombatPopup : DataReceiver<CombatPopupData>, IUICustomEventProvider
    {
        private enum ExtraState
        {
            IsPositive = 1 << 19,
        }

        [SerializeField] private float m_animLength = 1f;
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private TextTarget m_text;
        [SerializeField] private SpriteTarget m_icon;

        private bool m_isLiving = true;

        public Type AdditionalEvents => typeof(ExtraState);

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        public bool IsLiving => m_isLiving;

        /// <summary>
        /// A status effect known to the global UI config replaces the passed text with its own text
        /// and icon, and supplies whether it is positive. When the type is NONE, the icon is hidden
        /// and IsPositive stays false.
        /// </summary>
        protected override void OnDataSet(CombatPopupData data)
        {
            var text = Data.Text;

            var isPositive = false;
            if (data.StatusEffectType != StatusEffectType.NONE
                && Engine.SingletonScriptableObject<GlobalUIConfig>.Instance.TryGetStatusEffectData(data.StatusEffectType, out var statusText, out var icon, out isPositive))
            {
                m_icon.SetEnable(true);
                m_icon.Set(icon);
                text = statusText;
            }
            else
            {
                m_icon.SetEnable(false);
            }
            
            m_text.Set(text);
            m_dispatcher.Dispatch((UIEventMask)ExtraState.IsPositive, isPositive);
            m_isLiving = true;
        }

        /// <summary>
        /// Marks the popup dead once m_animLength seconds pass; the owner polls IsLiving to decide
        /// when to remove it.
        /// </summary>
        public async Task StartCountdown(CancellationToken cancellationToken)
        {
            await UITaskUtils.SecondsDelay(m_animLength, cancellationToken);
            m_isLiving = false;
        }

        protected override void OnDataRelease(CombatPopupData data)
        {
            m_isLiving = false;
        }

        /// <summary>
        /// Converts the callback's world position into UI space on each call; Data must be set
        /// before this is used.
        /// </summary>
        public void UpdatePosition()
        {
            transform.position = Engine.UI.UIUtility.ToUISpace(Data.GetPosition());
        }
    }
}

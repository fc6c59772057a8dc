/*
 * Fills a mastery info element. It sets the icon from the global UI config's mastery entry and
 * binds a tooltip that shows either a plain description or a localized string with parameters. The
 * Setup overloads cover weapon masteries, non-combat masteries, description only, and an icon-only
 * case that disables the tooltip. The parameter-pack overload writes the mastery's name into the
 * pack's first parameter before binding.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;

using Oblelin.Game.Localization;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Character.Scripts.Mastery;

namespace Oblelin.Game.UI
{
    public class CrewExpeditionMasteryInfoUI : MonoBehaviour, IUICustomEventProvider, IUIEventProvider
    {
        [SerializeField]
        private TooltipElement m_tooltip;
        [SerializeField]
        private Image m_masteryIcon;

        /// <summary>
        /// Both return null, so this element supplies no dispatcher and no extra event types.
        /// </summary>
        public UIEventDispatcher LinkedDispatcher => null;
        public System.Type AdditionalEvents => null;

        public void Setup(WeaponType weaponType, string masteryDescription)
        {
            m_masteryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(weaponType).Icon;

            if (m_tooltip != null)
            {
                // Binding is skipped when no tooltip is assigned. The binder receives the
                // tooltip's GameObject and passes it the description captured here.
                m_tooltip.SetBinder((GameObject toolTip) =>
                {
                    toolTip.ISetup(masteryDescription);
                });
            }
        }

        public void Setup(NonCombatMasteryType masteryTyoe, string masteryDescription)
        {
            m_masteryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(masteryTyoe).Icon;

            if (m_tooltip != null)
            {
                m_tooltip.SetBinder((GameObject toolTip) =>
                {
                    toolTip.ISetup(masteryDescription);
                });
            }
        }

        public void Setup(NonCombatMasteryType masteryType, LocalizationStringParmPack locPack)
        {
            LocalizedString masteryName = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(masteryType).Name;
            // The mastery name is converted to text once, here, and stored as the first
            // parameter's value in a new pack; the binder then reuses that pack.
            LocalizationStringParmPack parmPack = SetBaseMasteryParam(locPack, (string)masteryName);
            if (m_tooltip != null)
            {
                m_tooltip.SetBinder((GameObject toolTip) =>
                {
                    toolTip.ISetup(parmPack);
                });
            }
        }

        public void Setup(string masteryDescription)
        {
            if (m_tooltip != null)
            {
                m_tooltip.SetBinder((GameObject toolTip) =>
                {
                    toolTip.ISetup(masteryDescription);
                });
            }
        }

        /// <summary>
        /// Icon only: the binder is cleared and the tooltip component disabled.
        /// </summary>
        public void Setup(NonCombatMasteryType masteryTyoe)
        {
            m_masteryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetMasteryInfo(masteryTyoe).Icon;

            m_tooltip.SetBinder(null);
            m_tooltip.enabled = false;
        }

        /// <summary>
        /// Returns a copy of the pack whose ParamsArray is replaced by a one-element array holding
        /// the first parameter with Value set to value.ToString(). With parameters [A, B], the
        /// result holds only A with the new value. A null or empty ParamsArray returns the pack
        /// unchanged, and the caller's own pack keeps its array reference.
        /// </summary>
        private LocalizationStringParmPack SetBaseMasteryParam<T>(LocalizationStringParmPack pack, T value)
        {
            LocalizationStringParmPack newPack = pack;
            var paramArray = new LocalizationParamsManager.ParamValue[1];
            if (ArrayExtensions.IsNullOrEmpty(pack.ParamsArray))
            {
                return newPack;
            }

            var param = pack.ParamsArray[0];
            param.Value = value.ToString();
            paramArray[0] = param;

            newPack.ParamsArray = paramArray;
            return newPack;
        }
    }
}

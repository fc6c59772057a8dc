/*
 * Shows an option row's title. It localizes the option key into either the normal or the subtitle
 * label, then dispatches a custom event flag that says which one was used. AdditionalEvents
 * exposes that flag's enum type, which is cast to UIEventMask when dispatched.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using Oblelin.Game.Settings;

namespace Oblelin.Game.UI
{
    public class SettingsOptionTitleUI : DataReceiver<OptionKey>, IUICustomEventProvider
    {
        private enum OptionItemState
        {
            isSubtitleLabel = 1 << 20
        }

        #region Serialized Fields
        [UnityEngine.SerializeField] private UIEventDispatcher m_dispatcher;
        [UnityEngine.SerializeField] private TextTarget m_normalLabel;
        [UnityEngine.SerializeField] private TextTarget m_subtitleLabel;
        #endregion

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        public Type AdditionalEvents => typeof(OptionItemState);

        #region DataReceiver Implementation
        protected override void OnDataSet(OptionKey data)
        {
            bool isSubtitle = SettingsOptionHelper.IsOptionKeySubtitleType(data);
            var key = data.ToLocalizationKey();

            if (isSubtitle)
            {
                m_subtitleLabel.Set(key);
            }
            else
            {
                m_normalLabel.Set(key);
            }

            // Dispatched on every data set with the subtitle state, including false, so listeners
            // can also switch back to the normal style.
            m_dispatcher.Dispatch((UIEventMask)OptionItemState.isSubtitleLabel, isSubtitle);
        }

        protected override void OnDataRelease(OptionKey data)
        {
        }
        #endregion
    }
}

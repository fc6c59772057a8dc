/*
 * Shows a short contextual tutorial when OPEN_TUTORIAL_CONTEXTUAL arrives on the EventBus. The
 * tutorial type becomes the dispatcher state, the widget shows and plays its sound, then hides
 * after m_closeAfterDuration seconds or a close-button click, whichever comes first. m_process
 * holds the running show, so a new request cancels and awaits the previous one before it starts.
 */
using System;
using System.Threading.Tasks;
using AK.Wwise;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TutorialContextualUI : UIWidget,
                                        IUIEnumEventProvider<TutorialContextualUI.TutorialType>
    {
        /// <summary>
        /// Each value is a single bit, from 1 &lt;&lt; 18 up to 1 &lt;&lt; 28; IsEmpty is the state
        /// set on awake, before any tutorial has been requested.
        /// </summary>
        public enum TutorialType
        {
            IsEmpty          = 1 << 18,
            IsTypeRoll       = 1 << 19,
            IsTypeSkill      = 1 << 20,
            IsTypeLMC        = 1 << 21,
            IsTypeRMC        = 1 << 22,
            IsTypeTab        = 1 << 23,
            IsTypeBuildMode  = 1 << 24,
            IsTypeInventory  = 1 << 25,
            IsTypeMove       = 1 << 26,
            IsTypeReload     = 1 << 27,
            IsTypePromotion  = 1 << 28,
        }

        [SerializeField] 
        private OblelinButton m_closeButton;

        [SerializeField] 
        private AK.Wwise.Event m_showTutorialSfx;

        public Type AdditionalEvents => typeof(TutorialType);

        [SerializeField]
        private float m_closeAfterDuration = 3;

        IUIProcess m_process = UICancellationScope.Empty;

        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();

            EventBus.AddListener<TutorialType>(UIEvents.OPEN_TUTORIAL_CONTEXTUAL, ShowTutorial);
            m_dispatcher.SetState(TutorialType.IsEmpty);
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            EventBus.RemoveListener<TutorialType>(UIEvents.OPEN_TUTORIAL_CONTEXTUAL, ShowTutorial);
        }

        public void ShowTutorial(TutorialType type)
        {
            m_dispatcher.SetState(type);
            _ = ShowTutorial();
            m_showTutorialSfx.Post(gameObject);
        }

        async Task ShowTutorial()
        {
            using var scope = new UICancellationScope();

            IUIProcess process;
            // The new scope replaces m_process before the old one is cancelled, so a request that
            // arrives during the waits below cancels this show and not a stale one.
            lock (m_process)
            { 
                process = m_process; 
                m_process = scope;
            }

            await process.CancelWait();
            await Show(scope.Token);
            await Task.WhenAny(UITaskUtils.SecondsDelay(m_closeAfterDuration, scope.Token), UITaskUtils.WaitForUnityEvent(m_closeButton.OnClick, scope.Token));
            await this.Hide(scope.Token);
        }
    }
}

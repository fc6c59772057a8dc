/*
 * Fades a full-screen widget in on the global SCREEN_FADE event and out on SCREEN_UNFADE. It
 * listens only while enabled and hides the widget instantly each time it is enabled, so a fade
 * never carries over.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.UI;
    using System.Threading;
    using UnityEngine;


    public class ScreenFadeManager : MonoBehaviour
    {
        [SerializeField] private UIWidget m_fadeTargetImage;

        private void OnEnable()
        {
            EventBus.AddListener(UIEvents.SCREEN_FADE , this.OnScreenFade);
            EventBus.AddListener(UIEvents.SCREEN_UNFADE , this.OnScreenUnfade);

            this.m_fadeTargetImage.HideInstant();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener(UIEvents.SCREEN_FADE, this.OnScreenFade);
            EventBus.RemoveListener(UIEvents.SCREEN_UNFADE, this.OnScreenUnfade);
        }

        private void OnScreenFade()
        {
            // CancellationToken.None means nothing can cancel the fade once it has started.
            this.m_fadeTargetImage.Show(CancellationToken.None);
        }

        private void OnScreenUnfade()
        {
            this.m_fadeTargetImage.Hide(CancellationToken.None);
        }
    }
}

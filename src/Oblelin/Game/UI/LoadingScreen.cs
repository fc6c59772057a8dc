/*
 * Full-screen loading overlay with key art, a progress bar, a random tip and an optional
 * press-any-key prompt. Setup fills in the content, stores a progress callback that Update polls
 * each frame, and activates the object, which plays the In animation and loading sound in
 * OnEnable. Close either closes immediately or shows the prompt and waits for any UI key first.
 * Closing sets a flag that completes WaitWhenClosed, triggers the Out animation a frame later and
 * releases the selection scope; AnimationEnd then stops the sound and deactivates the screen.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.ZoneManagement;
using Oblelin.Game.Input;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

namespace Oblelin.Game.UI
{
    public class LoadingScreen : MonoBehaviour, ICancelHandler
    {
        /// <summary>
        /// Returns a fill fraction for the progress bar; Image fill amounts run from 0 to 1.
        /// </summary>
        public delegate float ProgressGetter();
        
        [SerializeField] private Image      m_keyArtImg;
        [SerializeField] private Image      m_progressBarImg;
        [SerializeField] private Animator   m_screenAnimator;
        [SerializeField] private AK.Wwise.Event m_loadingSound;
        
        [SerializeField] private GameObject m_pressToCloseLabel;
        [SerializeField] private TMP_Text   m_randomLineLabel;
        
        [SerializeField] private LoadingScreenConfig m_config;
        
        private ProgressGetter  m_progressGetter;
        /// <summary>
        /// Cancels a pending key wait if the screen is disabled before a key is pressed.
        /// </summary>
        private CancellationTokenSource m_tokenSource;
        /// <summary>
        /// Polled by WaitWhenClosed; true once closing has begun.
        /// </summary>
        private bool            m_closingScreen;
        
        private SelectedGameObjectScope m_selectedGameObjectScope;
        
        private static int IN_ANIM_PROPERTY_ID  = Animator.StringToHash("In");
        private static int OUT_ANIM_PROPERTY_ID = Animator.StringToHash("Out");
        
        private void OnEnable()
        {
            m_screenAnimator.SetTrigger(IN_ANIM_PROPERTY_ID);
            
            UISoundManager.Instance.PostEvent(m_loadingSound);
        }

        public void Setup(ProgressGetter getter)
        {
            if (m_keyArtImg)
            {
                m_keyArtImg.sprite = Singleton<StoryManager>.Instance.GetStoryLoadingScreenKeyArt();
            }

            // The getter is stored before activation so the first Update after enabling already
            // has something to call.
            m_progressGetter = getter;
            m_progressBarImg.fillAmount = 0;

            gameObject.SetActive(true);
            
            if(m_pressToCloseLabel != null)
                m_pressToCloseLabel.SetActive(false);
            
            // Reset so a reused screen makes fresh WaitWhenClosed calls wait again.
            m_closingScreen = false;
            m_selectedGameObjectScope = new SelectedGameObjectScope(gameObject);

            LocalizedString[] tips = m_config.Tips;
            // The integer overload's upper bound is exclusive, so the index is always inside the
            // tips array when it has elements.
            int randomIndex = UnityEngine.Random.Range(0, tips.Length);
            m_randomLineLabel.text = tips[randomIndex];
        }

        private System.Collections.IEnumerator CloseAnim()
        {
            // Wait one frame for leave time to submit the buffered anim event
            yield return null;
            m_screenAnimator.SetTrigger(OUT_ANIM_PROPERTY_ID);
        }
        
        private void CloseImpl()
        {
            m_closingScreen = true;
            // The Out trigger runs a frame later via the coroutine, while the selection scope is
            // released immediately.
            StartCoroutine(CloseAnim());
            
            m_selectedGameObjectScope.Dispose();
        }

        public Task WaitWhenClosed(CancellationToken token)
        {
            return UITaskUtils.WaitUntil(() => m_closingScreen,token);
        }

        public void Close()
        {
            if (m_pressToCloseLabel == null)
            {
                CloseImpl();
                return;
            }
            
            m_pressToCloseLabel.SetActive(true);
            
            m_tokenSource = new CancellationTokenSource();

            // The wait ends on any UI key, and the continuation then runs CloseImpl.
            var task = UITaskUtils.WaitForInput(InputManager.UI.AnyKey, m_tokenSource.Token);
            
            task.UnityContinueWith(CloseImpl);
        }

        public void AnimationEnd()
        {
            // Stops the loading sound with a zero-length linear fade.
            m_loadingSound.Stop(gameObject, 0, AkCurveInterpolation.AkCurveInterpolation_Linear);
            
            // Deactivating also runs OnDisable, which cancels any outstanding key wait.
            gameObject.SetActive(false);
        }

        private void Update()
        {
            m_progressBarImg.fillAmount = m_progressGetter();
        }

        private void OnDisable()
        {
            m_tokenSource?.Cancel();
        }

        public void OnCancel(BaseEventData eventData)
        {
            //OnCancel eat the Esc/B press events on Desktop/Console
            return;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class OblelinUIManager : InitializableMonoSingleton<OblelinUIManager>
    {
        public override IEnumerable<Type> Dependencies => null;
        [SerializeField] private AssetReference m_characterPreviewScene;
        [SerializeField] private UIScreen[] m_nonBlockingUI;
        private HashSet<Type> m_nonBlockingTypes = new();
        private void OnEnable()
        {
            foreach (var screen in m_nonBlockingUI)
            {
                m_nonBlockingTypes.Add(screen.GetType());
            }
            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenChanged);
        }
        
        private void OpenFeedback(InputAction.CallbackContext context)
        {
#if !UNITY_SERVER || UNITY_EDITOR
            FeedbackForward.FeedbackCheckForward(FeedbackUIEnterType.ShortCut);
#endif
        }
        
        private void OnScreenChanged(UIScreen screen)
        {
            MonoSingleton<InputManager>.Instance.SetOnlyUI(this, screen != null && !m_nonBlockingTypes.Contains(screen.GetType()));
        }
        
        private IEnumerator Delay(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        public override Task Deinit()
        {
            LazySceneManager.Instance.Hide(m_characterPreviewScene);
            return Task.CompletedTask;
        }

        public override async Task Init()
        {
            await LazySceneManager.Instance.Load(m_characterPreviewScene);
        }
    }
}

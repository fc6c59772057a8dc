/*
 * Hides the widget when its animator's clip reaches its end, and reports that hide through
 * OnNotificationFadeAnimFinished. On Awake it adds an animation event to the clip playing on layer
 * 0, but only while the current state is "InState". The event calls
 * OnNotificationAnimationFinished at the clip's full length, and Unity invokes that method by name
 * when the event fires. That method calls Hide, and the OnHidden override raises the event.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BaseNotificationUI : UIWidget
    {
        public event Action OnNotificationFadeAnimFinished;
        [SerializeField] private Animator m_animator;

        private const string ANIM_STATE_NAME = "InState";

        public virtual void SetupData(object data)
        {
        }

        public void OnNotificationAnimationFinished()
        {
            this.Hide();
        }

        public void BindAnimationFinishedCallback()
        {
            var animClips = m_animator.GetCurrentAnimatorClipInfo(0);
            var currentState = m_animator.GetCurrentAnimatorStateInfo(0);

            for (int i = 0; i < animClips.Length; i++)
            {
                var clip = animClips[i].clip;
                if (currentState.IsName(ANIM_STATE_NAME) && clip != null)
                {
                    var clipEvents = clip.events;
                    var functionName = nameof(OnNotificationAnimationFinished);
                   
                    // The whole method returns as soon as it finds the event already on the clip,
                    // so binding again never stacks a second end-of-clip call.
                    if (clipEvents.Length > 0)
                    {
                        for (int e = 0; e < clipEvents.Length; e++)
                        {
                            if (clipEvents[e].functionName == functionName)
                            {
                                return;
                            }
                        }
                    }

                    // Placing the event at clip.length makes it fire as the clip finishes playing.
                    var animEvent = new AnimationEvent
                    {
                        time = (clip.length),
                        functionName = functionName,
                        stringParameter = functionName
                    };
                    clip.AddEvent(animEvent);
                }
            }
        }

        protected override void OnHidden()
        {
            OnNotificationFadeAnimFinished?.Invoke();
        }

        protected override void OnMonoAwake()
        {
            BindAnimationFinishedCallback();
        }
    }
}

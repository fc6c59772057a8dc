/*
 * Shows short spoken or timed dialog lines in one widget, one line at a time. Play returns a
 * DialogController, through which the caller can cancel, pause, resume or interrupt the line. The
 * line runs in the background, and the controller is marked finished when it ends. Each line
 * interrupts whatever is showing, then waits on a stack of waiting controllers until it is on top
 * and nothing is current. SetupNextDialog fills the text, builds the optional voice and wires
 * callbacks before Show, the voice or timed wait, and Hide. An interrupted line loops back through
 * the whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.App;
using Oblelin.Game.Cutscene;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using Task = System.Threading.Tasks.Task;

namespace Oblelin.Game.Dialog
{
    public class LiteDialog : UIWidget
    {
        /// <summary>
        /// Handle shared by the caller and the playback loop; Pause, Resume and Interupt set flags
        /// and raise the callbacks that SetupNextDialog attaches.
        /// </summary>
        public class DialogController : IDialog
        {
            private UICancellationScope m_canceller;
            public bool Paused { get; private set; }
            public bool Finished { get; private set; }
            public bool Interupted { get; private set; }
            public CancellationToken CancellationToken => m_canceller.Token;
            public object Lock { get; } = new object();
            public DialogController()
            {
                m_canceller = new UICancellationScope();
            }

            public event Action<bool> OnPause;
            public event Action OnResume;
            public event Action OnInterrupt;

            public void Cancel()
            {
                m_canceller.Cancel();
            }

            /// <summary>
            /// Marks the line done and disposes the scope under Lock, so this cannot interleave
            /// with a pause, resume or interrupt.
            /// </summary>
            public void Finish()
            {
                lock (Lock)
                {
                    Finished = true;
                    m_canceller.Dispose();
                }
            }

            public void Pause(bool hide)
            {
                lock (Lock)
                {
                    Paused = true;
                    OnPause?.Invoke(hide);
                }
            }

            public void Resume()
            {
                lock (Lock)
                {
                    Paused = false;
                    OnResume?.Invoke();
                }
            }

            public void Interupt()
            {
                lock (Lock)
                {
                    Interupted = true;
                    OnInterrupt?.Invoke();
                }
            }

            /// <summary>
            /// Clears the interrupt flag and detaches all callbacks before each pass; Paused is
            /// kept, so a controller paused before setup stays paused.
            /// </summary>
            public void Reset()
            {
                lock (Lock)
                {
                    Interupted = false;
                    OnPause = null;
                    OnResume = null;
                    OnInterrupt = null;
                }
            }
        }

        private const float DEFAULT_VOICE_WAIT_AFTER = 0.5f;

        [SerializeField]
        private TextMeshProUGUI m_nameText;
        [SerializeField]
        private TextMeshProUGUI m_contentText;
        [SerializeField]
        private Image m_speakerImage;

        /// <summary>
        /// Controllers waiting to show; the most recently pushed one goes first.
        /// </summary>
        private Stack<DialogController> m_pending = new Stack<DialogController>();

        private DialogController m_current;

        public bool IsPlaying => m_current != null && !m_current.CancellationToken.IsCancellationRequested && !m_current.Finished;

        public IDialog Play(LiteDialogActor actor, LiteDialogEntry entry, Entity actorEntity)
        {
            DialogController controller = new DialogController();

            // The continuation logs any fault and then finishes the controller.
            Play(actor, entry, actorEntity, controller).UnityContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.LogException(task.Exception);
                }

                controller.Finish();

            }, default, System.Threading.Tasks.TaskContinuationOptions.PreferFairness);
            
            return controller;
        }

        private void SetupText(LiteDialogActor actor, LiteDialogEntry entry, Entity actorEntity)
        {
            // The name field is hidden when there is no actor; a name component on the actor
            // entity takes precedence over the asset's name.
            m_nameText.enabled = actor != null;

            if (actor != null)
            {
                if(ECS.Exists(actorEntity) && ECS.HasObject<EntityNameComponent>(actorEntity))
                {
                    var name = ECS.GetObject<EntityNameComponent>(actorEntity);
                    m_nameText.SetText(name.Name);
                }
                else
                {
                    m_nameText.SetText(actor.Name);
                }
            }
            
            m_contentText.SetText(entry.DialogContent);
        }

        private async Task Play(LiteDialogActor actor, LiteDialogEntry entry, Entity actorEntity, DialogController controller)
        {
            // A controller cancelled before playback starts shows nothing.
            if(controller.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Repeats while this pass was interrupted; Interupt sets the flag, and Reset clears it
            // at the next setup.
            do
            {
                await UITaskUtils.WaitUntil(() =>
                {
                    return !controller.Paused;
                }, controller.CancellationToken);

                QuitBarrier();

                // Interrupting the line now showing cancels its scope, so it steps aside for this
                // one.
                if (m_current != null)
                {
                    m_current.Interupt();
                }

                lock(this)
                {
                    m_pending.Push(controller);
                }

                // Continues only when no line is current and this controller is on top of the
                // stack.
                await UITaskUtils.WaitUntil(() =>
                {
                    return m_current == null && m_pending.Peek() == controller;
                }, controller.CancellationToken);

                if (controller.CancellationToken.IsCancellationRequested)
                {
                    lock(this)
                    {
                        // Rebuilds the stack without this controller. Where lists from top to
                        // bottom, so Reverse makes the new stack push the bottom first. Example:
                        // [C, X, D] minus X gives [C, D], reversed to [D, C], which pushes back
                        // with C on top.
                        m_pending = new Stack<DialogController>(m_pending.Where(c => c != controller).Reverse());
                    }
                    return;
                }

                QuitBarrier();
                
                Log(entry, $"Start {entry.DialogContent}");

                using (var cancelScope = new UICancellationScope(controller.CancellationToken))
                {
                    // Also pops this controller off the stack and makes it current.
                    SetupNextDialog(controller, actor, entry, actorEntity, cancelScope, true, 
                        out var voice);

                    await Show(cancelScope.Token);

                    QuitBarrier();

                    // A voice line stays up until the sound ends, plus the half-second wait; if
                    // the scope is cancelled first, the unfinished voice is cancelled.
                    if (voice != null && voice.IsValid())
                    {
                        await UITaskUtils.WaitUntil(() =>
                        {
                            return voice.IsFinished();
                        }, cancelScope.Token);

                        await UITaskUtils.PausableSecondsDelay(DEFAULT_VOICE_WAIT_AFTER, 
                            () => controller.Paused, cancelScope.Token);

                        if (cancelScope.Token.IsCancellationRequested)
                        {
                            if (!voice.IsFinished())
                            {
                                voice.Cancel();
                            }
                        }
                    }
                    else
                    {
                        // Without a voice, the line stays for a read time computed from its text
                        // or for the entry's fixed duration, and the delay is given the paused
                        // state.
                        await UITaskUtils.PausableSecondsDelay(
                            entry.AutoCalculateDuration
                                ? UITextUtils.CalculateTextReadTime(entry.DialogContent, false, 0.2f)
                                : entry.EntryDuration, 
                            () =>
                            {
                                return controller.Paused;
                            }, cancelScope.Token);
                    }
                    // Hide is skipped when interrupted or quitting.
                    if (!controller.Interupted && !AppHelper.Quitting)
                    {
                        await this.Hide(cancelScope.Token);
                    }
                    
                    voice = null;
                }

                Log(entry, $"Finished {entry.DialogContent}");
                
                // Clearing current lets the next waiting line pass its wait in Play.
                m_current = null;
                QuitBarrier();
            }
            while (controller.Interupted);
        }

        /// <summary>
        /// Callbacks are set on each try because Reset clears them and they capture the current
        /// scope and voice.
        /// </summary>
        private void SetupNextDialog(DialogController controller, LiteDialogActor actor, LiteDialogEntry entry, Entity actorEntity, UICancellationScope scope, bool setCallbacks, out PausableSound outVoice)
        {
            outVoice = null;

            PausableSound voice = null;

            lock(this)
            {
                lock (controller.Lock)
                {
                    controller.Reset();
                    SetupText(actor, entry, actorEntity);
                
                    if (entry.EntryContentType == LiteDialogEntryType.Voice)
                    {
                        // Voice entries build a pausable sound from a gender-specific event key
                        // and the configured pause and resume event ids.
                        var voiceEvent = VoiceOverUtils.GetKeyWithGender(entry.DialogSoundEvent);
                        var pauseEvent = SingletonScriptableObject<VoiceOverConfig>.Instance.PauseEvent.Id;
                        var resumeId = SingletonScriptableObject<VoiceOverConfig>.Instance.ResumeEvent.Id;
                        voice = new PausableSound(AkSoundEngine.GetIDFromString(voiceEvent), gameObject, pauseEvent, resumeId);
                    }

                    if (setCallbacks)
                    {
                        controller.OnPause += hide =>
                        {
                            voice?.Pause();

                            if (hide)
                            {
                                HideInstant();
                            }
                        };

                        controller.OnResume += () =>
                        {
                            voice?.Resume();
                            // The text is set again because the name and content fields are shared
                            // with every other line.
                            SetupText(actor, entry, actorEntity);
                            ShowInstant();
                        };

                        controller.OnInterrupt += () =>
                        {
                            // Interrupting cancels the voice and this pass's scope, which ends its
                            // waits.
                            voice?.Cancel();
                            scope.Cancel();
                        };
                    }

                    // The speaker image shows only for voice entries.
                    m_speakerImage.enabled = voice != null;
                    m_current = controller;
                    // Pops the top of the stack, which the wait in Play left as this controller.
                    m_pending.Pop();
                }
            }

            outVoice = voice;
        }

        private void QuitBarrier()
        {
            // Quitting raises OperationCanceledException at each checkpoint, which ends the
            // playback task.
            if(AppHelper.Quitting)
            {
                throw new OperationCanceledException();
            }
        }

        private void Log(LiteDialogEntry entry, string msg)
        {
        }
    }
}

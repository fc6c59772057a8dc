/*
 * Schedules action-graph dialogs one at a time by priority, where a smaller priority number ranks
 * higher. PlayAsync waits until its priority beats the running dialog and until the main HUD shows
 * with no modal window focused. It then stops the running dialog or pauses it into a sorted queue,
 * runs its own executor, and when done hands control to the queue head through ResumeNext.
 * m_current, the queue and the list of waiting requests are shared and updated under m_dialogLock.
 * Screen, modal and application-focus events pause and resume the running executor through a set
 * of pause reasons; zone unloads, cinematics, cutscenes and the mission result screen clear
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.ActionGraph.Nodes;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Cinematic;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Cutscene;
using Oblelin.Game.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [InitializableSingleton]
    public class DialogExecuteManager : Singleton<DialogExecuteManager>, IInitializable
    {
        public static bool DebugMode { get; set; }

        /// <summary>
        /// Guards the queue, the waiting-request list and the locked updates of m_current.
        /// </summary>
        private object m_dialogLock = new object();
        /// <summary>
        /// Each of these three objects is a separate key in m_pauseState, so focus, screen and
        /// modal pauses are tracked apart, and lifting one does not resume a dialog that another
        /// still holds.
        /// </summary>
        private object m_focusCtx = new object();
        private object m_screenCtx = new object();
        private object m_modalCtx = new object();

        /// <summary>
        /// Set of active pause reasons; the running executor is resumed only when the set becomes
        /// empty.
        /// </summary>
        private HashSet<object> m_pauseState = new HashSet<object>();

        [NonSerialized]
        private LinkedList<ExecutionInfo> m_executionQueue = new LinkedList<ExecutionInfo>();

        [NonSerialized]
        private List<UICancellationScope> m_pending = new List<UICancellationScope>();

        /// <summary>
        /// Pairs a running executor with its graph id and priority; the id is used to skip replays
        /// of the same graph and the priority to order the queue.
        /// </summary>
        private struct ExecutionInfo
        {
            public ConfigId GraphId;
            public DialogPriority Priority;
            public global::Oblelin.Engine.ActionGraph.Graph.Executor Executor;
        }

        /// <summary>
        /// The dialog running now, or null when none is.
        /// </summary>
        private ExecutionInfo? m_current;

        private global::Oblelin.Engine.ActionGraph.Graph.Executor Current => m_current?.Executor;

        public IEnumerable<Type> Dependencies => null;

        /// <summary>
        /// Subscribes the handlers that pause, resume or clear dialogs; Deinit removes the same
        /// ones.
        /// </summary>
        public Task Init()
        {
            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnload);
            EventBus.AddListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnCinematicPlay);
            EventBus.AddListener<ICutscene>(CutsceneEvents.PLAY_CUTSCENE, OnCutscenePlay);
            ModalWindowContainer.OnFocusedWindowChanged += OnFocusedWindowChanged;
            Application.focusChanged += OnApplicationFocus;
            return Task.CompletedTask;
        }

        public async Task Deinit()
        {

            // A failing stop is only logged, so the handlers below are still removed.
            try
            {
                await ClearImpl();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnload);
            EventBus.RemoveListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnCinematicPlay);
            EventBus.RemoveListener<ICutscene>(CutsceneEvents.PLAY_CUTSCENE, OnCutscenePlay);
            ModalWindowContainer.OnFocusedWindowChanged -= OnFocusedWindowChanged;
            Application.focusChanged -= OnApplicationFocus;
        }

        private void OnCinematicPlay(CinematicID cinematic)
        {
            Clear();
        }

        private void OnCutscenePlay(ICutscene cutscene)
        {
            Clear();
        }

        /// <summary>
        /// Losing focus only adds a pause reason while a dialog runs, so losing focus with
        /// nothing playing leaves no stale pause reason; regaining focus always removes it.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                Resume(m_focusCtx);
            }
            else if (m_current.HasValue)
            {
                Pause(m_focusCtx);
            }
        }

        private void OnUIScreenChanged(UIScreen screen)
        {
            // MissionResultUI clears every dialog; MainHUD and DialogUI lift the screen pause
            // reason, and any other screen adds it.
            if (screen is MissionResultUI)
            {
                Clear();
                return;
            }
            else if (screen is MainHUD)
            {
                Log("Resuming current graph");
                Resume(m_screenCtx);
            }
            else if (screen is DialogUI)
            {
                Log("Resuming current graph");
                Resume(m_screenCtx);
            }
            else
            {
                Log("Pausing current graph");
                Pause(m_screenCtx);
            }
        }

        private void OnFocusedWindowChanged(ModalWindowContainer container, UIModalWindow modalWindow)
        {
            // A focused modal adds the modal pause reason, and null focus removes it.
            if (modalWindow != null)
            {
                Log("Pausing current graph");
                Pause(m_modalCtx);
            }
            else
            {
                Log("Resuming current graph");
                Resume(m_modalCtx);
            }
        }

        private void Pause(object ctx)
        {
            // Only the first reason actually pauses the executor; later reasons just join the set,
            // and adding one already present changes nothing.
            if(m_pauseState.Count == 0)
            {
                Current?.Pause();     
            }

            m_pauseState.Add(ctx);
        }

        private void Resume(object ctx)
        {
            // Removing a reason that was never added is harmless. The executor resumes only once
            // no reason is left, so with both screen and modal reasons held, closing the modal
            // alone keeps it paused.
            m_pauseState.Remove(ctx);

            if (m_pauseState.Count == 0)
            {
                Current?.Resume();
            }
        }

        private void OnBeforeZoneUnload(Zone zone)
        {
            Clear();
        }

        private async Task ClearImpl()
        {
            // Stop and cancel tasks are gathered under the lock and awaited after it, because C#
            // does not allow await inside a lock.
            var tasks = new List<Task>();

            lock (m_dialogLock)
            {
                Log("Clearing dialogs");

                if (m_current.HasValue)
                {
                    tasks.Add(m_current.Value.Executor.Stop());
                }

                foreach (var dialog in m_executionQueue)
                {
                    tasks.Add(dialog.Executor.Stop());
                }

                // Waiting requests are cancelled but not removed here; each PlayAsync removes its
                // own scope once its waits end.
                foreach (var pendingRequest in m_pending)
                {
                    tasks.Add(pendingRequest.CancelWait());
                }

                m_executionQueue.Clear();
                m_current = null;
            }

            await Task.WhenAll(tasks);
        }

        private void Clear()
        {
            // The returned task is not awaited, so callers continue before the executors have
            // stopped.
            ClearImpl();
        }

        public void StopDialog()
        {
            Log("Stopping all dialogs");
            Clear();
        }

        /// <summary>
        /// A request may start if, with nothing running, it does not rank below the queue head, or,
        /// with a dialog running, it ranks strictly above it. Example: with 2 running, priority 1
        /// gives true, and 2 or 3 gives false.
        /// </summary>
        private bool IsHighestPriority(DialogPriority priority)
        {
            if (!m_current.HasValue)
            {
                if (m_executionQueue.Count > 0 && (int) m_executionQueue.First.Value.Priority < (int) priority)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return (int) m_current.Value.Priority > (int) priority;
        }

        private void QueueCurrent()
        {
            lock(m_dialogLock)
            {
                if(!m_current.HasValue)
                {
                    return;
                }

                Log($"Queueing dialog {m_current.Value.GraphId}..");

                var dialog = m_current.Value;
                // The executor is paused rather than stopped, so ResumeNext can resume it later.
                dialog.Executor.Pause();

                var node = m_executionQueue.First;

                // Inserts before the first entry with a larger number, so equal priorities keep
                // their arrival order; inserting 2 into [1, 2, 3] gives [1, 2, 2, 3].
                while (node != null)
                {
                    if((int)node.Value.Priority > (int)dialog.Priority)
                    {
                        m_executionQueue.AddBefore(node, dialog);
                        break;
                    }

                    node = node.Next;
                }

                // A null node means no larger number was found, so the dialog goes last.
                if(node == null)
                {
                    m_executionQueue.AddLast(dialog);
                }
            }
        }

        /// <summary>
        /// Promotes the queue head to current and resumes its executor; an empty queue leaves
        /// current as it is.
        /// </summary>
        private void ResumeNext()
        {
            lock(m_dialogLock)
            {
                if(m_executionQueue.First != null)
                {
                    m_current = m_executionQueue.First.Value;
                    m_executionQueue.RemoveFirst();

                    Log($"Resuming dialog: {m_current.Value.GraphId}:{m_current.Value.Priority}");
                    m_current.Value.Executor.Resume();
                }
            }
        }

        private void CancelCurrent()
        {
            lock(m_dialogLock)
            {
                if(m_current.HasValue)
                {
                    // The stop task is not awaited; current is cleared at once so that the new
                    // dialog can take its place.
                    m_current.Value.Executor.Stop();
                    m_current = null;
                }
            }
        }

        /// <summary>
        /// Runs a graph straight through, outside the queue, priority checks and pause handling,
        /// and disposes the executor afterwards.
        /// </summary>
        public async Task DilemmaPlay(Graph graph)
        {
            using (var executer = graph.CreateExecutor())
            {
                await executer.Run();
            }
        }

        public Task Play(Graph graph, DialogPriority priority, float delay = 0.0f, CancellationToken cancellationToken = default, params Property[] properties)
        {
            return PlayAsync(graph, priority, delay, cancellationToken, properties).UnityDebugCatch<Exception>();
        }
        
        private async Task PlayAsync(Graph graph, DialogPriority priority, float delay = 0.0f, CancellationToken cancellationToken = default, params Property[] properties)
        {
            // The delay, in seconds, comes before any ranking, so a delayed request competes only
            // after it wakes.
            await Task.Delay(TimeSpan.FromSeconds(delay));
            
            Log($"Starting dialog {graph}:{priority}");

            // The scope is built from the caller's token and listed in m_pending so that a clear
            // can cancel the waits below.
            using (var cancelScope = new UICancellationScope(cancellationToken))
            {
                lock(m_dialogLock)
                {
                    m_pending.Add(cancelScope);
                }

                //Cancel dialog if low priority dialog is trying to play over a current dialog
                if (priority == DialogPriority.Low)
                {
                    // A Low request is cancelled at once if anything is running, instead of
                    // waiting its turn.
                    if (m_current.HasValue)
                    {
                        Log($"[{graph}:{priority}]: Currently busy, cancelling..");
                        cancelScope.Cancel();
                    }
                }

                Log($"[{graph}:{priority}]: Wait until dialog is highest priority in the queue...");
                await UITaskUtils.WaitUntil(() =>
                {
                    return IsHighestPriority(priority);
                }, cancelScope.Token);

                Log($"[{graph}:{priority}]: Wait until UI is closed..");

                // An Instant request skips the UI wait and only logs an error.
                if (priority != DialogPriority.Instant)
                {
                    await UITaskUtils.WaitUntil(CanStartDialog, cancelScope.Token);
                }
                else
                {
                    Debug.LogError("$Priority should never be Instant, please dont use it");
                }

                lock(m_dialogLock)
                {
                    m_pending.Remove(cancelScope);
                }

                if (cancelScope.Token.IsCancellationRequested)
                {
                    Log($"[{graph}:{priority}]: Cancellation requested, aborting");
                    return;
                }
            }
            
            // A request for the graph that is already running is dropped.
            if (m_current.HasValue)
            {
                if (m_current.Value.GraphId == graph.Id)
                {
                    return;
                }

                // The running dialog is stopped if it ranks below this one and its number is above
                // 0; otherwise it is paused into the queue. Example: if 2 is running, a new 1
                // stops it; if 0 is running, it is always queued.
                if ((int)m_current.Value.Priority > (int)priority && (int)m_current.Value.Priority > 0)
                {
                    Log($"[{graph}:{priority}]: Cancelling current dialog");
                    CancelCurrent();
                }
                else
                {
                    Log($"[{graph}:{priority}]: Queueing current dialog");
                    QueueCurrent();
                }
            }

            using (var executor = graph.CreateExecutor())
            {
                var length = properties.Length;
                // Appends the player entity as a "Player" property after the caller's properties;
                // two caller properties become three, with Player at index 2.
                Array.Resize(ref properties, properties.Length + 1);
                properties[length] = Property.Create("Player", Singleton<GameData>.Instance.PlayerEntity);
                executor.SetProperties(properties);

                Log($"[{graph}:{priority}]: Running dialog");

                var dialogTask = executor.Run().UnityDebugCatch<Exception>();

                m_current = new ExecutionInfo()
                {
                    GraphId = graph.Id,
                    Priority = priority,
                    Executor = executor,
                };

                // Polls with Task.Yield until the run ends, and stops the executor while the
                // caller's token is cancelled.
                while (!dialogTask.IsCompleted && !dialogTask.IsFaulted && !dialogTask.IsCanceled)
                {
                    await Task.Yield();

                    if (cancellationToken.IsCancellationRequested)
                    {
                        Log($"[{graph}:{priority}]: Dialog was cancelled, stopping it");
                        await executor.Stop();
                    }
                }

                if (dialogTask.IsFaulted)
                {
                    Debug.LogException(dialogTask.Exception);
                }

                // Current is cleared only if it is still this executor, since a later request may
                // have replaced, queued or stopped it.
                lock(m_dialogLock)
                {
                    if (m_current.HasValue)
                    {
                        if(m_current.Value.Executor == executor)
                        {
                            Log("Set current null");
                            m_current = null;
                        }
                    }
                }

                Log($"[{graph}:{priority}]: Dialog finished, current = {m_current}");
                EventBus.Dispatch(DialogEvents.DIALOG_FINISHED_EXECUTION, graph);
            }

            // After each finish, the highest-ranked queued dialog, if there is one, becomes
            // current and resumes.
            ResumeNext();
            Log($"[{graph}:{priority}]: Exiting, current = {m_current}");
        }

        /// <summary>
        /// Dialogs start only on the main HUD with no modal window focused.
        /// </summary>
        private bool CanStartDialog()
        {
            return Oblelin.Engine.UI.UIManager.Instance.CurrentScreen is MainHUD && ModalWindowContainer.CurrentFocusWindow == null;
        }

        private void Log(string message)
        {
        }
    }
}

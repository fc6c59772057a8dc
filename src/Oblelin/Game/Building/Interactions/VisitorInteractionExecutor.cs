/*
 * Runs the player's conversation with a visitor NPC. An interaction releases the player at once;
 * the dialog then starts either here or, when m_startDialogFromBT is set, through a later
 * PlayDialog call. The graph is a fixed graph, the next entry of a needs dialog list or the next
 * entry of a story dialog list. While a dialog task is held, new interactions are ignored. When a
 * dialog starts, this executor broadcasts its ID on the event bus, and every other executor of
 * this type that receives it stops its own dialog.
 */
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Dialog;
using Game.General.Scripts.Player;
using Oblelin.Game.Interactions;
using Oblelin.Game.Story;
using Oblelin.Game.Visitor.Needs;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using System.Threading;
using UnityEngine;
using Property = Oblelin.Engine.ActionGraph.Property;

namespace Oblelin.Game.Building.Interactions
{
    /// <summary>
    /// Execute interaction with a npc
    /// </summary>
    public class VisitorInteractionExecutor : BaseInteractionExecutor
    {
        /// <summary>
        /// Used for Story dialogs
        /// </summary>
        StoryDialogListConfig m_storyDialogListConfig;
        /// <summary>
        /// Position in the story dialog list; reset to 0 when the story event changes, otherwise it
        /// advances by one per played dialog up to the list's count.
        /// </summary>
        int m_storyDialogIndex = 0;
        StoryEvent m_previousStoryEvent;

        /// <summary>
        /// Used for NeedsDialogs
        /// </summary>
        NeedsDialogListConfig m_needsDialogListConfig;
        /// <summary>
        /// Same counter for needs dialogs; it is reset whenever the visitor's current needs differ
        /// from m_previousNeedsEvent.
        /// </summary>
        int m_needsDialogIndex;
        NeedsEvent m_previousNeedsEvent;

        /// <summary>
        /// Dialog to play when the player interact with the visitor
        /// </summary>
        [SerializeField]
        Graph m_actionGraph;

        /// <summary>
        /// Override default needs graph
        /// </summary>
        [SerializeField]
        bool m_forceDefaultActionGraph;

        /// <summary>
        /// Ignore needs when play dialog
        /// </summary>
        [SerializeField]
        bool m_ignoreNeeds;

        /// <summary>
        /// Start the dialog from the Behavior Tree
        /// Disable to allow the FTUE to start a different dialog from the BT
        /// </summary>
        [SerializeField]
        bool m_startDialogFromBT;

        /// <summary>
        /// Continuation of the playing dialog; non-null means a dialog is in progress, which blocks
        /// OnInteractStart and lets StopDialog act.
        /// </summary>
        System.Threading.Tasks.Task m_task;
        VisitorLogic m_visitorLogic;
        UniqueId m_interactionID;
        InteractableObject m_interactableObject;
        /// <summary>
        /// Cancellation source for the current dialog, created by each PlayDialog call and disposed
        /// by StopDialog or OnDestroy.
        /// </summary>
        CancellationTokenSource m_token;
        public override ConfigId ConfigId => m_visitorLogic.BaseNpcConfig.Id;

        public override InteractionType InteractionType => InteractionType.Visitor;

        /// <summary>
        /// Reads the name from the character entity and falls back to an empty name once that
        /// entity no longer exists.
        /// </summary>
        public override string ObjectName => ECS.Exists(m_visitorLogic.CharacterEntity) ? ECS.GetObject<EntityNameComponent>(m_visitorLogic.CharacterEntity).Name : "";

        #region MonoBehaviour

        void Start()
        {
            m_visitorLogic = GetComponentInParent<VisitorLogic>();
            m_interactableObject = GetComponent<InteractableObject>();
            // Per-instance ID so OnVisitorInteraction can tell this executor's broadcast from
            // another visitor's.
            m_interactionID = UniqueId.CreateNew();
            EventBus.AddListener<UniqueId>(VisitorEvents.ON_VISITOR_INTERACTION, OnVisitorInteraction);
        }

        private void OnDestroy()
        {
            if (m_token != null)
            {
                m_token.Dispose();
                m_token = null;
            }
            EventBus.RemoveListener<UniqueId>(VisitorEvents.ON_VISITOR_INTERACTION, OnVisitorInteraction);
        }

        #endregion MonoBehaviour

        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            //Finish to allow player to walk/run while playing the dialog
            InvokeOnFinished();

            // A dialog is already running; the player has still been released above.
            if (m_task != null)
            {
                return;
            }

            VisitorDualInteractionLogic dualInteractionLogic = m_visitorLogic.DualInteractionLogic;

            if (!m_startDialogFromBT)
            {
                //Start dialog
                PlayDialog();
            }

            //Let the visitor know the player initiated the interaction
            dualInteractionLogic.OnInteractWithPlayer();

            // Turned back on only by ResetInteraction.
            m_interactableObject.IsInteractable = false;
        }

        public void PlayDialog()
        {
            Graph graph = m_actionGraph;
            // m_actionGraph is used only when forced; otherwise needs dialogs take priority if the
            // visitor has a needs logic with active needs and needs are not ignored, and a story
            // dialog is chosen in every other case.
            if (!m_forceDefaultActionGraph)
            {
                var needsConfig = m_visitorLogic.NeedsLogic;
                //Play both needs dialog or storyDialog
                if (needsConfig && needsConfig.HasNeeds() && !m_ignoreNeeds)
                {
                    graph = GetNeedsDialog();
                }
                else//Play Default dialog or storyNode dialog
                {
                    graph = GetStoryDialog();
                }
            }

            // Also reached when the chosen list lookup fails, since both getters return null in
            // that case.
            if (graph == null)
            {
                UnityEngine.Debug.LogError("Null ActionGraph for: " + gameObject.name);
                return;
            }

            //Let any NPC interactions that this visitor is talking to the player
            EventBus.Dispatch(VisitorEvents.ON_VISITOR_INTERACTION, m_interactionID);

            // Other visitors are told before this dialog starts; the new token lets StopDialog
            // cancel it, and GraphExecutionFinished is attached as the continuation of the play
            // task.
            m_token = new CancellationTokenSource();
            //Play the dialog to the player
            m_task = Singleton<DialogExecuteManager>.Instance.Play(graph,
                                                              Oblelin.Game.Dialog.DialogPriority.High,
                                                              0, m_token.Token,
                                                              Property.Create("Visitor", m_visitorLogic.CharacterEntity))
                                                              .UnityContinueWith(GraphExecutionFinished);
        }

        /// <summary>
        /// Does nothing when no dialog is held; otherwise it cancels and disposes the token, then
        /// resets right away without waiting for the continuation.
        /// </summary>
        public void StopDialog()
        {
            if (m_task != null)
            {
                m_token.Cancel();
                m_token.Dispose();
                m_token = null;
                ResetInteraction();
            }
        }

        Graph GetNeedsDialog()
        {
            Graph graph = null;
            var needsConfig = m_visitorLogic.NeedsLogic;

            // Looked up by this visitor's story NPC type and current needs; a null list leaves
            // graph null and the counters untouched.
            m_needsDialogListConfig = Singleton<NeedsManager>.Instance.GetNeedsDialogs(m_visitorLogic.GetStoryNPCType(), needsConfig.GetNeeds());

            if (m_needsDialogListConfig != null)
            {
                // Restarts the list when the needs have changed since the last played needs
                // dialog.
                if (m_previousNeedsEvent != needsConfig.GetNeeds())
                {
                    m_needsDialogIndex = 0;
                }

                graph = m_needsDialogListConfig.GetDialog(m_needsDialogIndex);

                if (graph == null)
                {
                    UnityEngine.Debug.LogError("Invalid NeedsDialogListConfig: " + m_needsDialogListConfig + " for index: " + m_needsDialogIndex);
                    return null;
                }

                // Example with 3 dialogs: calls use indexes 0, 1 and 2, after which the index sits
                // at 3 and is no longer increased.
                if (m_needsDialogIndex < m_needsDialogListConfig.GetDialogCount())
                {
                    m_needsDialogIndex++;
                }
                // Stored only after a valid graph was found, so a failed lookup does not update
                // the remembered needs.
                m_previousNeedsEvent = needsConfig.GetNeeds();
            }
            return graph;
        }

        Graph GetStoryDialog()
        {
            Graph graph = null;

            // Works like GetNeedsDialog, but is keyed on the NPC type alone and restarts whenever
            // the story manager's current story event changes.
            m_storyDialogListConfig = Singleton<StoryManager>.Instance.GetStoryDialogs(m_visitorLogic.GetStoryNPCType());

            if (m_storyDialogListConfig != null)
            {
                if (m_previousStoryEvent != Singleton<StoryManager>.Instance.CurrentStoryEvent)
                {
                    m_storyDialogIndex = 0;
                }

                graph = m_storyDialogListConfig.GetDialog(m_storyDialogIndex);

                if (graph == null)
                {
                    UnityEngine.Debug.LogError("Invalid StoryDialogListConfig: " + m_storyDialogListConfig + " for index: " + m_storyDialogIndex);
                    return null;
                }

                // Same cap as for needs: the index stops at the dialog count.
                if (m_storyDialogIndex < m_storyDialogListConfig.GetDialogCount())
                {
                    m_storyDialogIndex++;
                }
                m_previousStoryEvent = Singleton<StoryManager>.Instance.CurrentStoryEvent;
            }
            return graph;
        }


        #region Callbacks

        /// <summary>
        /// Used to reset variables when the player finishes interaction
        /// </summary>
        public void GraphExecutionFinished()
        {
            ResetInteraction();
        }

        /// <summary>
        /// Clears the task so new interactions are accepted, marks the visitor as not interacting,
        /// and makes it interactable again.
        /// </summary>
        void ResetInteraction()
        {
            m_task = null;
            m_visitorLogic.DualInteractionLogic.InteractionState = VisitorInteractState.NoInteraction;
            m_interactableObject.IsInteractable = true;
        }

        void OnVisitorInteraction(UniqueId interactionID)
        {
            // Ignores this executor's own broadcast; a dialog started by any other visitor stops
            // this one.
            if (m_interactionID == interactionID)
            {
                return;
            }
            StopDialog();
        }
        #endregion
    }
}

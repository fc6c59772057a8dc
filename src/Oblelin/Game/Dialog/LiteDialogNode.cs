/*
 * Graph node that plays a short dialog line through the scene's lite dialog manager and resumes
 * the graph once that line reports it has finished. Pause, resume and cancel are forwarded to the
 * line currently playing, if any. Every exit path, including a cancel, returns the same next node.
 */
#nullable enable

using Oblelin.Engine;
using System.Threading.Tasks;
using System;
using UnityEngine;
using Oblelin.Game.UI;
using Unity.Entities;
using Oblelin.Engine.ActionGraph;
using Sirenix.Serialization;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using UnityEngine.Serialization;


namespace Oblelin.Game.Dialog
{
    [Node("Game/Dialog", "Lite Dialog")]
    public class LiteDialogNode : ExecutionNode
    {
        [SerializeField, Input, HideInInspector] private GraphProperty<Entity> m_actorEntity = Entity.Null;
        [SerializeField] private LiteDialogActor m_dialogActor = null!;
        [SerializeField] private LiteDialogEntry m_dialogEntry = default!;

        [HideInInspector]
        [OdinSerialize] private ExecutionNode m_nextNode = null!;
        
        IDialog m_currentDialog = null;
        
        protected override void OnCancelled()
        {
            m_currentDialog?.Cancel();
        }

        protected override void OnPause()
        {
            m_currentDialog?.Pause(hide: !UIManager.IsCurrent<PauseMenuUI>());
        }

        protected override void OnResume()
        {
            m_currentDialog?.Resume();
        }

        public override async Task<ExecutionNode> Execute()
        {
            if (Canceled)
                return m_nextNode;

            var liteDialogManager = MonoSingleton<LiteDialogManager>.Instance;
            
            // A missing manager is treated as fatal rather than skipping the line.
            if(liteDialogManager == null)
                throw new Exception($"Coult not find instance of {nameof(LiteDialogManager)}");

            // The line is not started while the graph is paused; cancellation may arrive during
            // this wait, hence the second check.
            await UITaskUtils.WaitUntil(() => !Paused);

            if (Canceled)
                return m_nextNode;
            
            m_currentDialog = liteDialogManager.PlayDialog(m_dialogActor, m_dialogEntry,
                m_actorEntity != null ? m_actorEntity.Value : Entity.Null);

            if (Paused)
            {
                // The line stays on screen, paused, only while the pause menu is the current UI.
                m_currentDialog.Pause(hide: !UIManager.IsCurrent<PauseMenuUI>());
            }
            
            // While this wait runs, cancel, pause and resume act on this line through
            // m_currentDialog.
            await UITaskUtils.WaitUntil(() => m_currentDialog.Finished);
            return m_nextNode;
        }
    }
}

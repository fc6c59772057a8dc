/*
 * Graph node that shows one dialog line through the dialog UI, optionally with choices, and waits
 * for it to close before choosing the next node. The index the UI returns selects a branch from
 * the choice results. Anything outside that array falls back to the single next node, or ends the
 * path when the dialog was cancelled. Pausing, resuming and cancelling of the graph are forwarded
 * to the dialog UI and to a token source made for each run.
 */
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Tooling;
using Oblelin.Game.UI;
using I2.Loc;
using System.Threading;
using System.Threading.Tasks;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.Dialog
{
    [Node("Game/Dialog", "Dialog")]
    public class DialogNode : ExecutionNode
    {
        [SerializeField, Input, HideInInspector, FormerlySerializedAs("m_targetVisitor")] protected GraphProperty<Entity> m_actorEntity;

        [SerializeField] protected DialogEntry m_dialog;

        [HideInInspector]
        [SerializeField, ReflectionHandle(nameof(Next))]
        ExecutionNode m_next;


        [HideInInspector]
        [SerializeField, ReflectionHandle(nameof(Choices))]
        LocalizedString[] m_choices;

        [HideInInspector]
        [SerializeField, ReflectionHandle(nameof(ChoicesResult))]
        ExecutionNode[] m_choicesResult;

        public ExecutionNode Next => m_next;
        public LocalizedString[] Choices => m_choices;
        public ExecutionNode[] ChoicesResult => m_choicesResult;

        CancellationTokenSource m_cancellationTokenSource;

        public override async Task<ExecutionNode> Execute()
        {
            // Reached after the graph was stopped: the line is not shown.
            if (Canceled)
                return null;

            Entity actorEntity = m_actorEntity != null ? m_actorEntity.Value : Entity.Null;
            // A fresh source for each run means a cancel only reaches the dialog currently shown.
            m_cancellationTokenSource = new CancellationTokenSource();

            CancellationToken cancellationToken = m_cancellationTokenSource.Token;
            var result = await DialogUI.ShowDialog(m_dialog, actorEntity, m_choices, cancellationToken);

            // With two results, index 1 picks the second branch, while -1 or 2 go on to the cancel
            // check below.
            if (result >= 0 && result < m_choicesResult.Length)
                return m_choicesResult[result];

            if (cancellationToken.IsCancellationRequested)
                return null;
            else
                return m_next;
        }

        protected override void OnPause() 
        {
            DialogUI.Pause();
        }
        protected override void OnResume() 
        {
            DialogUI.Resume();
        }

        protected override void OnCancelled()
        {
            m_cancellationTokenSource?.Cancel();
        }
    }
}

/*
 * Plays a list of dialog entries in order on the shared Communicator, then returns the next node.
 * For each entry, the loop awaits until the Communicator's finish event sets a flag or the node is
 * canceled. Afterwards the handler is removed and the Communicator is stopped. If there is no
 * Communicator instance, the entries are skipped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Game.Dialog;
using Oblelin.Game.UI;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Game/Dialog", "Communicator")]
    public class CommunicatorDialogNode : ExecutionNode
    {
        [SerializeField] private List<CommunicatorDialogEntry> m_dialogs;
		
        [Sirenix.Serialization.OdinSerialize]
        [HideInInspector]
        private ExecutionNode m_nextNode;
		
        private bool m_currentEntryEnd;

        public override async Task<ExecutionNode> Execute()
        {
            Communicator communicator = Communicator.Instance;

            if (communicator != null)
            {
                communicator.Show();

                communicator.OnCommunicatorEntryFinished += OnCurrentEntryFinished;
            
                for (int i = 0; i < m_dialogs.Count && !Canceled; i++)
                {
                    // Cleared before Setup so that a finish signal left over from the previous
                    // entry cannot end the wait for this one.
                    m_currentEntryEnd = false;

                    CommunicatorDialogEntry entry = m_dialogs[i];

                    communicator.Setup(entry, context: this);

                    //wait until current entry is finished
                    await TaskUtils.WaitUntil(() => m_currentEntryEnd || Canceled, default);
                }

                //unsubscribe from event
                communicator.OnCommunicatorEntryFinished -= OnCurrentEntryFinished;

                if (communicator != null)
                {
                    communicator.Stop(this);
                }
            }

            return m_nextNode;
        }
        
        /// <summary>
        /// The context argument is ignored, so any finish event raised while subscribed ends the
        /// current wait.
        /// </summary>
        private void OnCurrentEntryFinished(System.Object context)
        {
            m_currentEntryEnd = true;
        }
    }
}

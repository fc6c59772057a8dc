/*
 * Builds a ResearchStateEvent flag set from a research's view data and sends the whole set in one
 * dispatcher call. The currency and item checks run only in play mode, so in the editor those
 * flags stay clear.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchStateView : StateView<ResearchViewData, ResearchStateView.ResearchStateEvent>
    {
        [Flags]
        public enum ResearchStateEvent
        {
            NotEnoughCurrency       = 0x0010_0000,
            AlreadyPaid             = 0x0020_0000,
            IsDone                  = 0x0040_0000,
            IsQueued                = 0x0080_0000,
            IsUnlocked              = 0x0100_0000,
            IsStarted               = 0x0200_0000,
            Interactable            = 0x0400_0000,
            IsFirstInQueue          = 0x0800_0000,
            NotEnoughItems          = 0x1000_0000,
            NoItems                 = 0x2000_0000,
        }
    
        /// <summary>
        /// Sets the flag when enable is true and clears it otherwise, leaving every other bit as it
        /// was.
        /// </summary>
        private void Set(ref ResearchStateEvent value, ResearchStateEvent flag, bool enable)
        {
            value = enable ? value | flag : value & ~flag;
        }
        
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Starts from no flags, so any flag not set below stays off.
            ResearchStateEvent state = (ResearchStateEvent) 0;
            
            bool isStarted = Data.State.HasFlag(ResearchState.Started);
            bool isQueued = Data.State.HasFlag(ResearchState.Queued);
            bool isDone = Data.State.HasFlag(ResearchState.Done);
            
            // Here "started" means some progress exists or the research is done, while AlreadyPaid
            // below follows the Started state itself.
            bool hasProgress = Data.NormalizedProgress > 0 || isDone;
            // A started research counts as unlocked even if the Unlocked state is not set.
            bool isUnlocked = Data.State.HasFlag(ResearchState.Unlocked) || isStarted;
            
            if (Application.isPlaying)
            {
                Set(ref state, ResearchStateEvent.NotEnoughCurrency, !ResearchHelper.CheckRequiredMoney(Data.Config, Data.ScienceLab));
                Set(ref state, ResearchStateEvent.NotEnoughItems, !ResearchHelper.CheckRequiredItems(Data.Config));
                // NoItems is set when the config lists no required items, independently of
                // NotEnoughItems.
                Set(ref state, ResearchStateEvent.NoItems, Data.Config.RequiredItems.Count == 0);
            }
            
            Set(ref state, ResearchStateEvent.AlreadyPaid, isStarted);
            Set(ref state, ResearchStateEvent.IsQueued, isQueued);
            Set(ref state, ResearchStateEvent.IsDone, isDone);
            Set(ref state, ResearchStateEvent.IsStarted, hasProgress);
            Set(ref state, ResearchStateEvent.IsUnlocked, isUnlocked);
            Set(ref state, ResearchStateEvent.Interactable, Data.Interactable);
            // Index 0 marks the research at the head of the queue.
            Set(ref state, ResearchStateEvent.IsFirstInQueue, Data.IndexInQueue == 0);
            
            process.Add(Dispatcher.SetFlag(state, instant, cancellationToken));
        }
    }
}

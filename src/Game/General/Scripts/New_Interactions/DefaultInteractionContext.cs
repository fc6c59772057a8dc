/*
 * A context holder that ignores the provider passed to SetContext; ResetContext only nulls the
 * stored object.
 */
using UnityEngine;

namespace Game.General.Scripts.New_Interactions
{
    public class DefaultInteractionContext : IContextualInteraction
    {
        public object InteractionContext { get; set; }
        
        public void SetContext(IInteractionContextProvider provider)
        {
        }

        public void ResetContext()
        {
            InteractionContext = null;
        }
    }
}

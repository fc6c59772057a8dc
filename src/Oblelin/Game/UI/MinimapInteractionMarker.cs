/*
 * Minimap marker widget for any interactable. Consoles get the icon for their console type, and
 * other interactables get the icon for their interaction type. Refresh sends the target's
 * CanExecute to the dispatcher as the custom State flag, and AdditionalEvents exposes that enum
 * type.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MinimapInteractionMarker : UIWidget, ISetupable<InteractableObject>, IUICustomEventProvider
    {
        private enum State
        {
            /// <summary>
            /// A single bit (1 &lt;&lt; 19), cast to UIEventMask when it is dispatched.
            /// </summary>
            TargetExecutable = 1 << 19,
        }

        public System.Type AdditionalEvents => typeof(State);

        [SerializeField] private Image m_icon;

        public InteractableObject Target { get; private set; }

        public void Setup(InteractableObject data)
        {
            Target = data;
            if (data.InteractionType == InteractionType.Console)
                m_icon.sprite = GlobalUIConfig.Instance.GetBuildingConsoleIcon(data.BuildingConsoleType);
            else
                m_icon.sprite = GlobalUIConfig.Instance.GetInteractionIcon(data.InteractionType);

            Refresh();
        }

        public void Refresh()
        {
            // Needs Setup to have set Target first; the drawer calls this again when an
            // interactable's view state changes.
            m_dispatcher.Dispatch((UIEventMask)State.TargetExecutable, Target.CanExecute, true);
        }
    }
}

/*
 * Minimap marker widget for a console interactable. Setup stores the target and picks the icon
 * from its console type. Refresh then sends the target's CanExecute to the dispatcher as a custom
 * State flag, whose enum type is exposed through AdditionalEvents.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MinimapConsoleMarker : UIWidget, ISetupable<InteractableObject>, IUICustomEventProvider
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
            m_icon.sprite = GlobalUIConfig.Instance.GetBuildingConsoleIcon(data.BuildingConsoleType);

            Refresh();
        }

        public void Refresh()
        {
            // Needs Setup to have run first so that Target is set; the drawer calls this again
            // when the view state changes.
            m_dispatcher.Dispatch((UIEventMask)State.TargetExecutable, Target.CanExecute, true);
        }
    }
}

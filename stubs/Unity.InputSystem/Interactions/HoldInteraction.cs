// Stand-in for UnityEngine.InputSystem.Interactions.HoldInteraction: an action is performed once its control has been held for duration seconds.
namespace UnityEngine.InputSystem.Interactions
{
    public class HoldInteraction : IInputInteraction
    {
        public float duration;

        internal float durationOrDefault => duration > 0f ? duration : InputSystem.k_DefaultHoldTime;
    }
}

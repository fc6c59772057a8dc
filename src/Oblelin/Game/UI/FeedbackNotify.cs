/*
 * Feedback notification with a Forward or Backward state and a time.
 */
namespace Oblelin.Game.UI
{
    public enum FeedBackUINotifyState
    {
        Forward,
        Backward
    }

    public struct FeedbackNotify
    {
        public FeedBackUINotifyState state;
        public float time;
    }
}

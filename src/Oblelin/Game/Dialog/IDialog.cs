/*
 * Control contract for a running dialog: cancel, pause with optional hiding, resume, and state
 * queries.
 */
namespace Oblelin.Game.Dialog
{
    public interface IDialog
    {
        public void Cancel();

        public void Pause(bool hide = true);

        public void Resume();

        public bool Paused { get; }

        public bool Finished { get; }
    }
}

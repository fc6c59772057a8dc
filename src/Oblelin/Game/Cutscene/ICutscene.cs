/*
 * Contract for a playable, skippable cutscene that raises OnStop and states whether UI is shown.
 */
using System;

namespace Oblelin.Game.Cutscene
{
    public interface ICutscene
    {
        public event Action OnStop;

        public bool DisplayUI { get; }

        public void Skip();

        public void Play();
    }
}

/*
 * Loads the saved audio settings from disk when the singleton is constructed.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    [Oblelin.Game.SingletonHasGameData]
    public class AudioSettingsBootstrap : Singleton<AudioSettingsBootstrap>
    {
        public AudioSettingsBootstrap()
        {
            OblelinAudioSettings.Instance.Load();
        }
    }
}

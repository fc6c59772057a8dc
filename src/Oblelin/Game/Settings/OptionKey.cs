/*
 * Settings keys with explicit values 0 to 13, covering audio volumes, graphics options, display
 * mode, resolution and language.
 */
using System;

namespace Oblelin.Game.Settings
{
    [Serializable]
    public enum OptionKey
    {
        MasterVolume = 0,
        AmbientVolume = 1,
        MusicVolume = 2,
        SfxVolume = 3,
        VoiceVolume = 4,
        VSync = 5,
        AntialiasingMode = 6,
        ShaderDetail = 7,
        DisplayMode = 8,
        Resolution = 9,
        ShadowQuality = 10,
        SSAO = 11,
        ReflectionQuality = 12,
        Language = 13
    }
}

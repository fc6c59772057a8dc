namespace Oblelin.Engine
{
    public partial class OblelinAudioSettings
    {
        internal partial struct AudioSettingsData
        {
            /// <summary>
            /// The volumes lie at offsets 0..16 in the order of AudioSettingsOption, so the option
            /// picks the float at its index.
            /// </summary>
            public unsafe float this[AudioSettingsOption option]
            {
                get
                {
                    fixed (float* volumes = &MasterVolume)
                    {
                        return volumes[(int)option];
                    }
                }
            }
        }
    }
}

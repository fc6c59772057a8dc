using System;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Engine
{
    /// <summary>
    /// The zone's music and ambience events, and the music state of each time of day, indexed by
    /// TimeOfDay.
    /// </summary>
    [Serializable]
    public class ZoneMusicComponent : IZoneComponent
    {
        [SerializeField] private AK.Wwise.Event m_playEvent;
        [SerializeField] private AK.Wwise.Event m_stopEvent;
        [SerializeField] private AK.Wwise.Event m_ambiencePlayEvent;
        [SerializeField] private AK.Wwise.Event m_ambienceStopEvent;
        [SerializeField] private AK.Wwise.State[] m_timeOfDayMusic;

        public AK.Wwise.Event PlayEvent => m_playEvent;
        public AK.Wwise.Event StopEvent => m_stopEvent;
        public AK.Wwise.Event AmbiencePlayEvent => m_ambiencePlayEvent;
        public AK.Wwise.Event AmbienceStopEvent => m_ambienceStopEvent;
        public AK.Wwise.State[] TimeOfDayMusic => m_timeOfDayMusic;
    }
}

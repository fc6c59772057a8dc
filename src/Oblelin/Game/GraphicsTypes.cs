/*
 * Graphics types: internal bundles that pair a camera, light or volume with its HDRP additional
 * data or overrides, a serializable settings struct, and quality, vsync, time of day and weather
 * enums.
 */
using System;
using Unity.Properties;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Oblelin.Game
{
    internal struct CameraData
    {
        public Camera Camera;
        public HDAdditionalCameraData AdditionalData;
        public HDAdditionalLightData LightData;
        public HDAdditionalReflectionData ReflectionData;
    }

    /// <summary>
    /// GeneratePropertyBag makes Unity.Properties generate a property bag for these fields at
    /// compile time, so they can be visited without reflection.
    /// </summary>
    [Serializable]
    [GeneratePropertyBag]
    public struct GraphicSettings
    {
        public QualityLevel ResourcesQuality;
        public VSyncType VSyncType;
        public Quality4Level ShadowQuality;
        public HDAdditionalCameraData.AntialiasingMode AntialiasingMode;
        public HDAdditionalCameraData.TAAQualityLevel TAALevel;
        public HDAdditionalCameraData.SMAAQualityLevel SMAALevel;
        public ResolutionData Resolution;
        public FullScreenMode DisplayMode;
        public int DisplayIndex;
        public QualityLevel SSAOQuality;
        public bool UseReflectionProbes;
        public QualityLevel SSSQuality;
        public MaterialQuality MaterialQuality;
        public QualityLevel BloomQuality;
        public QualityLevel FogQuality;
        public bool EnableVolumetrics;
        public QualityLevel GrassDensity;
        public QualityLevel GrassQuality;
    }

    /// <summary>
    /// A Unity Light together with its HDRP HDAdditionalLightData component.
    /// </summary>
    internal struct LightData
    {
        public Light Light;
        public HDAdditionalLightData HDLight;
    }

    /// <summary>
    /// Starts at LOW while QualityLevel starts at OFF, so one integer maps differently: 1 is MEDIUM
    /// here but LOW in QualityLevel.
    /// </summary>
    public enum Quality4Level
    {
        LOW,
        MEDIUM,
        HIGH,
        ULTRA
    }

    public enum QualityLevel
    {
        OFF,
        LOW,
        MEDIUM,
        HIGH
    }

    [Serializable]
    public enum TimeOfDay
    {
        MORNING,
        DAY,
        EVENING,
        NIGHT
    }

    public enum VSyncType
    {
        DISABLED,
        DOUBLE_BUFFERED,
        TRIPPLE_BUFFERED
    }

    /// <summary>
    /// Keeps a Volume and its profile together with four HDRP override components.
    /// </summary>
    internal struct VolumeProfileData
    {
        public Volume Volume;
        public VolumeProfile VolumeProfile;
        public AmbientOcclusion AmbientOcclusion;
        public Bloom Bloom;
        public MicroShadowing MicroShadowing;
        public Fog Fog;
    }

    /// <summary>
    /// IMMEDIATE is 0, and so it is the default value.
    /// </summary>
    public enum WeatherApplyType
    {
        IMMEDIATE,
        ON_NEXT_ZONE_LOAD
    }

    public enum WeatherType
    {
        DEFAULT,
        RAIN,
        WIND,
        FOG
    }
}

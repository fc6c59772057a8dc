/*
 * Holds the graphics options, builds defaults from the current display, overlays any saved JSON
 * file on them, and pushes the result to the screen, v-sync and every registered game camera.
 * Apply stores the settings before touching cameras, so the per-camera Apply reads the new values,
 * and Save writes whatever was applied last. Small helpers convert between Unity's Resolution and
 * a serializable copy, and between quality enums.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity.Serialization.Json;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Unity.Properties;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using FullScreenMode = UnityEngine.FullScreenMode;

namespace Oblelin.Game
{
    /// <summary>
    /// A serializable copy of Unity's Resolution with a property bag, so it can go through JSON and
    /// compares by its three fields.
    /// </summary>
    [System.Serializable]
    [GeneratePropertyBag]
    public struct ResolutionData
    {
        public int Width;

        public int Height;

        public int RefreshRate;

        public static implicit operator Resolution(ResolutionData resolutionData)
        {
            return new Resolution
            {
                width = resolutionData.Width,
                height = resolutionData.Height,
                refreshRate = resolutionData.RefreshRate
            };
        }

        public static implicit operator ResolutionData(Resolution resolution)
        {
            return new ResolutionData
            {
                Width = resolution.width,
                Height = resolution.height,
                RefreshRate = resolution.refreshRate
            };
        }

        public override string ToString()
        {
            return $"{Width} x {Height} @ {RefreshRate}Hz";
        }
    }
    
    internal static class QualityLevelExtensions
    {
        /// <summary>
        /// OFF and any value at or past the enum's member count give 0; every other level gives its
        /// value minus one, so a level whose value is 3 becomes 2.
        /// </summary>
        public static int ToScalableLevelValue(this QualityLevel qualityLevel)
        {
            return (qualityLevel == QualityLevel.OFF || (int) qualityLevel >= EnumTraits<QualityLevel>.Count) ? 0 : (int) qualityLevel - 1;
        }

        /// <summary>
        /// ULTRA collapses onto HIGH, and any value not listed gives OFF.
        /// </summary>
        public static QualityLevel ToQuality(this Quality4Level level)
        {
            switch (level)
            {
                case Quality4Level.LOW:
                    return QualityLevel.LOW;
                case Quality4Level.MEDIUM:
                    return QualityLevel.MEDIUM;
                case Quality4Level.HIGH:
                    return QualityLevel.HIGH;
                case Quality4Level.ULTRA:
                    return QualityLevel.HIGH;
                default:
                    return QualityLevel.OFF;
            }
        }
    }

    /// <summary>
    /// Holds the graphics options in force, persisted as JSON at
    /// persistentDataPath/Settings/graphics.json and read back when the manager is first used.
    /// </summary>
    public class GraphicSettingsManager : Singleton<GraphicSettingsManager>
    {
        private const string SETTINGS_FOLDER = "Settings";
        private const string GRAPHIC_SETTINGS_FILENAME = "graphics.json";

        private GraphicSettings m_data;
        private readonly GraphicSettings m_defaultData;
        private readonly ResolutionData[] m_possibleResolutions;

        public GraphicSettings GraphicSettings => m_data;
        public GraphicSettings DefaultData => m_defaultData;

        /// <summary>
        /// The display's modes, one entry per width, height and refresh rate.
        /// </summary>
        public IReadOnlyList<ResolutionData> PossibleResolutions => m_possibleResolutions;

        public GraphicSettingsManager()
        {
            // Converting each mode to ResolutionData before Distinct makes duplicates mean equal
            // width, height and refresh rate.
            m_possibleResolutions = Screen.resolutions.Select(resolution => (ResolutionData)resolution).Distinct().ToArray();
            // The defaults must exist before Load, which starts from them; the default resolution
            // is the display's current mode, converted implicitly.
            m_defaultData = new GraphicSettings
            {
                ResourcesQuality = QualityLevel.HIGH,
                VSyncType = VSyncType.DOUBLE_BUFFERED,
                ShadowQuality = Quality4Level.HIGH,
                AntialiasingMode = HDAdditionalCameraData.AntialiasingMode.TemporalAntialiasing,
                TAALevel = HDAdditionalCameraData.TAAQualityLevel.Medium,
                SMAALevel = HDAdditionalCameraData.SMAAQualityLevel.Medium,
                Resolution = Screen.currentResolution,
                DisplayMode = FullScreenMode.FullScreenWindow,
                DisplayIndex = 0,
                SSAOQuality = QualityLevel.MEDIUM,
                UseReflectionProbes = true,
                SSSQuality = QualityLevel.MEDIUM,
                MaterialQuality = MaterialQuality.High,
                BloomQuality = QualityLevel.MEDIUM,
                FogQuality = QualityLevel.MEDIUM,
                EnableVolumetrics = true,
                GrassDensity = QualityLevel.HIGH,
                GrassQuality = QualityLevel.HIGH
            };

            if (!Load())
            {
                m_data = m_defaultData;
            }
            // Applying here also pushes the loaded or default settings to cameras registered
            // before the manager was first used.
            Apply(m_data);
        }

        public void Save()
        {
            string rootFolder = Path.Combine(Application.persistentDataPath, SETTINGS_FOLDER);
            // Creates the folder if absent and does nothing when it already exists.
            Directory.CreateDirectory(rootFolder);

            // Writes m_data, which holds the settings last passed to Apply.
            var json = JsonSerialization.ToJson(m_data);
            File.WriteAllText(Path.Combine(rootFolder, GRAPHIC_SETTINGS_FILENAME), json);
        }

        private bool Load()
        {
            string path = Path.Combine(Application.persistentDataPath, SETTINGS_FOLDER, GRAPHIC_SETTINGS_FILENAME);
            if (!File.Exists(path))
            {
                // No saved file makes the constructor fall back to the defaults.
                return false;
            }

            // Read over the defaults, so a field missing from an older file keeps its default.
            m_data = m_defaultData;
            JsonSerialization.FromJsonOverride(File.ReadAllText(path), ref m_data);
            return true;
        }

        /// <summary>
        /// Makes the settings current: display mode, resolution and v-sync at once, and every
        /// registered game camera again.
        /// </summary>
        public void Apply(GraphicSettings graphicSettings)
        {
            m_data = graphicSettings;
            // The v-sync type's numeric value is used directly as the vSyncCount.
            QualitySettings.vSyncCount = (int)graphicSettings.VSyncType;
            Screen.SetResolution(graphicSettings.Resolution.Width, graphicSettings.Resolution.Height, graphicSettings.DisplayMode, graphicSettings.Resolution.RefreshRate);

            // Cameras register themselves in Awake, so only those awake and not yet destroyed are
            // updated here.
            foreach (CameraData camera in GameCameraGraphicSettings.Cameras)
            {
                Apply(camera);
            }
        }

        /// <summary>
        /// The camera's share of the settings: its anti-aliasing.
        /// </summary>
        internal void Apply(CameraData camera)
        {
            // Cameras whose GetComponent found no HDAdditionalCameraData are left alone.
            if (camera.AdditionalData == null)
            {
                return;
            }

            // Reads m_data rather than a parameter, so the values come from the last
            // whole-settings Apply.
            camera.AdditionalData.antialiasing = m_data.AntialiasingMode;
            camera.AdditionalData.TAAQuality = m_data.TAALevel;
            camera.AdditionalData.SMAAQuality = m_data.SMAALevel;
        }
    }
}

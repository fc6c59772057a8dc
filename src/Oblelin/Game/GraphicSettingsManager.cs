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
    [System.Serializable]
    [GeneratePropertyBag]
    public struct ResolutionData
    {
        public int Width;

        public int Height;

        public int RefreshRate;

        /// <summary>
        /// Converts field by field between ResolutionData and Unity's Resolution, in both
        /// directions.
        /// </summary>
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
        /// OFF and out-of-range values map to 0. Other levels shift down by one, so LOW maps to 0,
        /// which is the same as OFF.
        /// </summary>
        public static int ToScalableLevelValue(this QualityLevel qualityLevel)
        {
            return (qualityLevel == QualityLevel.OFF || (int) qualityLevel >= EnumTraits<QualityLevel>.Count) ? 0 : (int) qualityLevel - 1;
        }

        /// <summary>
        /// ULTRA has no QualityLevel counterpart and maps to HIGH. Unknown values map to OFF.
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
}

/*
 * Holds two grass quality factors, density and details, each in the 0 to 1 range. They are built
 * either from raw values or from quality levels. The object then sends itself over the event bus
 * so that grass meshes listening for it can rebuild with the new values.
 */
using Oblelin.Engine.Events;
using System;
using UnityEngine;

namespace Oblelin.Game.Grass
{
    [Serializable]
    public class GrassGraphicsSettings
    {
        [Range(0, 1)]
        [SerializeField]
        private float m_density = 1;

        [Range(0, 1)]
        [SerializeField] 
        private float m_details = 1;

        public GrassGraphicsSettings()
        { }

        public GrassGraphicsSettings(float density, int details)
        {
            m_density = density;
            m_details = details;
        }

        public GrassGraphicsSettings(QualityLevel densityLevel, QualityLevel detailsLevel)
        {
            m_density = QualityToFloat(densityLevel);
            m_details = QualityToFloat(detailsLevel);
        }

        /// <summary>
        /// Maps a quality level to a factor: OFF gives 0, LOW 0.3, MEDIUM 0.6, and HIGH or any
        /// other value gives 1.
        /// </summary>
        private float QualityToFloat(QualityLevel level)
        {
            switch (level)
            {
                case QualityLevel.OFF:
                    {
                        return 0;
                    }

                case QualityLevel.LOW:
                    {
                        return 1.0f * 0.3f;
                    }

                case QualityLevel.MEDIUM:
                    {
                        return 1.0f * 0.6f;
                    }

                case QualityLevel.HIGH:
                    {
                        return 1.0f;
                    }

                default:
                    return 1;
            }
        }

        public float Density => m_density;

        public float Details => m_details;

        /// <summary>
        /// Sends this object with GrassEvents.SETTINGS_UPDATED, the event that enabled GrassMesh
        /// components listen for before they regenerate.
        /// </summary>
        public void UpdateSettings()
        {
            EventBus.Dispatch(GrassEvents.SETTINGS_UPDATED, this);
        }
    }
}

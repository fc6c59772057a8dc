/*
 * Keeps a static set of every awake camera's render components so graphics settings can reach all
 * of them: Awake collects and registers, OnEnable applies the current settings, OnDestroy
 * unregisters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Oblelin.Engine;

namespace Oblelin.Game
{
    [RequireComponent(typeof(Camera))]
    public class GameCameraGraphicSettings : MonoBehaviour
    {
        internal static IEnumerable<CameraData> Cameras => m_cameras;
        private static readonly HashSet<CameraData> m_cameras = new HashSet<CameraData>();

        private CameraData m_data;

        private void Awake()
        {
            m_data.Camera = GetComponent<Camera>();
            m_data.AdditionalData = GetComponent<HDAdditionalCameraData>();
            m_data.LightData = GetComponent<HDAdditionalLightData>();
            m_data.ReflectionData = GetComponent<HDAdditionalReflectionData>();
            
            m_cameras.Add(m_data);
        }

        private void OnEnable()
        {
            Singleton<GraphicSettingsManager>.Instance.Apply(m_data);
        }

        private void OnDestroy()
        {
            // Removes the same m_data value that Awake added; nothing changes it in between.
            m_cameras.Remove(m_data);
        }
    }
}

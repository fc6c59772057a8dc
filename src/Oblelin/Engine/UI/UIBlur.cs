/*
 * Turns a RawImage into a blur surface: on enable it gives the image a blur material shared by
 * every UIBlur and registers itself with ScreenSpaceUIPass, and on disable it unregisters. Blur
 * settings are exposed through Parameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(RawImage))]
    [ExecuteAlways]
    public class UIBlur : MonoBehaviour
    {
        [Serializable]
        public struct BlurParameter
        {
            public bool DownSample;

            public float Radius;
            [Min(2)]
            public int SampleCount;
            [Range(0, 4), HideInInspector]
            public int SourceMip;
            [Range(0, 4), HideInInspector]
            public int DestMip;
        }

        [SerializeField]
        private BlurParameter m_parameter = new BlurParameter
        {
            DownSample = true,
            Radius = 5,
            SampleCount = 10,
            SourceMip = 0,
            DestMip = 0
        };

        [HideInInspector, SerializeField]
        private RawImage m_rawImage;
        /// <summary>
        /// Static, so it is created once from the UI/Blur shader and shared by all instances.
        /// </summary>
        private static Material m_blurMaterial;

        public BlurParameter Parameters => m_parameter;
        
        private void OnEnable()
        {
            if (m_rawImage == null)
            {
                m_rawImage = GetComponent<RawImage>();
            }

            if (m_blurMaterial == null)
            {
                m_blurMaterial = new Material(Shader.Find("UI/Blur"));
            }

            m_rawImage.material = m_blurMaterial;
            
            // When no pass exists the call is skipped and this blur is not registered.
            ScreenSpaceUIPass.Instance?.PushBlur(this);
        }

        private void OnDisable()
        {
            ScreenSpaceUIPass.Instance?.PopBlur(this);
        }

        /// <summary>
        /// Runs when the component is added or reset in the editor, filling the serialized
        /// reference.
        /// </summary>
        private void Reset()
        {
            m_rawImage = GetComponent<RawImage>();
        }
    }
}

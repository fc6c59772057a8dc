/*
 * Singleton asset that lists the minimap object types and an ordered sequence of render queues,
 * each pairing an ID string with a material.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(fileName = "MinimapRenderingSettings", menuName = "Oblelin/Minimap/MinimapRenderingSettings")]
    public class MinimapRenderingSettings : SingletonScriptableObject<MinimapRenderingSettings>
    {
        [SerializeField] private MinimapObjectType[] m_types = Array.Empty<MinimapObjectType>();
        /// <summary>
        /// The list order gives the rendering sequence, and each entry's ID names the objects its
        /// material draws.
        /// </summary>
        [SerializeField] private List<RenderQueue> m_renderingSequence = new List<RenderQueue>();

        public MinimapObjectType[] Types => m_types;
        public List<RenderQueue> RenderingSequence => m_renderingSequence;
        
        [Serializable]
        public class RenderQueue
        {
            [SerializeField] private string m_id;
            [SerializeField] private Material m_material;

            public string ID => m_id;
            public Material Material => m_material;
        }
    }
}

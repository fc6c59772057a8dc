/*
 * Maps footstep surfaces to a TerrainTextureType, and each type to a Wwise switch and an optional
 * VFX. The inspector arrays of layer-name and tag entries are turned into lookup dictionaries
 * after Unity deserializes the asset. A lookup that finds nothing falls back to
 * m_defaultTerrainType. The switch and VFX arrays are indexed by the enum's integer value.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.General;
using Oblelin.Engine.Tooling;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Sound
{
    [CreateAssetMenu(fileName = "FootstepConfig", menuName = "Sound/FootstepConfig")]
    public class FootstepConfig : ScriptableObject, ISerializationCallbackReceiver
    {
        [Serializable]
        public struct LayerSoundInfo
        {
            /// <summary>
            /// Used as the dictionary key; it must equal the TerrainLayer asset's name for
            /// GetTerrainType to match.
            /// </summary>
            public string LayerName;
            public TerrainLayer Layer;
            public TerrainTextureType TerrainType;
        }

        [Serializable]
        public struct TagSoundInfo
        {
            [SoundTag]
            public string Tag;
            public TerrainTextureType TerrainType;
        }

        [SerializeField]
        private TagSoundInfo[] m_tagSoundInfo;

        [SerializeField]
        private LayerSoundInfo[] m_layerSoundInfo;

        [SerializeField]
        private TerrainTextureType m_defaultTerrainType;

        /// <summary>
        /// One switch per TerrainTextureType, indexed by the enum's integer value.
        /// </summary>
        [SerializeField, EnumArray(typeof(TerrainTextureType))]
        private AK.Wwise.Switch[] m_terrainTextureSwitches;

        [SerializeField, EnumArray(typeof(TerrainTextureType))]
        private SelfManagedVfxNullable[] m_terrainFootstepsVFX;

        /// <summary>
        /// Stays null until OnAfterDeserialize runs, unlike the tag dictionary, which starts empty.
        /// </summary>
        private Dictionary<string, TerrainTextureType> m_layersDic;
        private Dictionary<string, TerrainTextureType> m_tagsDic = new Dictionary<string, TerrainTextureType>();

        public void GetFootstepSoundAndVFX(TerrainTextureType terrainType, out AK.Wwise.Switch footstepSwitch,
            out SelfManagedVfxNullable footstepVfx)
        {
            // The cast requires the enum value to be within both arrays' lengths, otherwise an
            // IndexOutOfRangeException is thrown.
            footstepSwitch = m_terrainTextureSwitches[(int)terrainType];
            footstepVfx = m_terrainFootstepsVFX[(int)terrainType];
        }

        public TerrainTextureType GetTagTerrainType(string tag)
        {
            if (m_tagsDic.TryGetValue(tag, out TerrainTextureType type))
            {
                return type;
            }

            return m_defaultTerrainType;
        }

        public TerrainTextureType GetTerrainType(TerrainLayer layer)
        {
            // Matches by the layer asset's name, not by the asset reference.
            if (m_layersDic.TryGetValue(layer.name, out TerrainTextureType type))
            {
                return type;
            }

            return m_defaultTerrainType;
        }

        public void OnBeforeSerialize() { }

        /// <summary>
        /// Rebuilds both dictionaries from scratch after every deserialization. For layers, a
        /// repeated name keeps the first entry. For tags, Add throws on a repeated tag, and a null
        /// tag or layer name throws ArgumentNullException.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_layersDic = new Dictionary<string, TerrainTextureType>();
            m_tagsDic = new Dictionary<string, TerrainTextureType>();

            if (m_layerSoundInfo != null)
            {
                for (int i = 0; i < m_layerSoundInfo.Length; ++i)
                {
                    LayerSoundInfo element = m_layerSoundInfo[i];
                    if (!m_layersDic.ContainsKey(element.LayerName))
                    {
                        m_layersDic.Add(element.LayerName, element.TerrainType);
                    }
                }
            }

            if (m_tagSoundInfo != null)
            {
                for (int i = 0; i < m_tagSoundInfo.Length; ++i)
                {
                    TagSoundInfo element = m_tagSoundInfo[i];
                    m_tagsDic.Add(element.Tag, element.TerrainType);
                }
            }
        }
    }
}

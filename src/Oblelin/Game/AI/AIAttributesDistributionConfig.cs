/*
 * Asset that holds one float weight per character attribute, stored as a dictionary through the
 * Odin-serialized base class and exposed as Weights.
 */
using System.Collections.Generic;
using Oblelin.Game.Character;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "AIAttributesDistributionConfig", menuName = "Characters/AIAttributesDistributionConfig", order = 0)]
    public class AIAttributesDistributionConfig : SerializedScriptableObject
    {
        [SerializeField]
        private Dictionary<CharacterAttribute, float> m_weights;

        public Dictionary<CharacterAttribute, float> Weights => m_weights;
    }
}

/*
 * Picks one resource node prefab by weighted random chance and instantiates it under a container,
 * doing this on enable only in edit mode. Whenever Unity serializes the component, the chances are
 * rescaled to sum to 1, and the cumulative walk in GetPrefab relies on that. The instance is
 * flagged DontSave so it is not written into the scene. Create destroys the previous instance
 * before spawning a new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [ExecuteInEditMode]
    public class ResourceNodeVariationController : MonoBehaviour, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<ResourceNodeVariation> m_variations = new List<ResourceNodeVariation>();

        [SerializeField]
        private Transform m_container;

        private GameObject m_instance;

        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                Create();
            }
        }

        public void Create()
        {
            if (m_container == null || m_variations.Count == 0)
                return;

            if (m_instance != null)
                DestroyImmediate(m_instance);

            var prefab = GetPrefab();
            m_instance = Instantiate(prefab, m_container);
            m_instance.hideFlags = HideFlags.DontSave;
        }

        private void ResetChance()
        {
            foreach (var variation in m_variations)
            {
                variation.SpawnChance = 1f / m_variations.Count;
            }
        }

        private GameObject GetPrefab()
        {
            var prefabChance = Random.value;
            var accu = 0f;
            var index = 0;
            // Cumulative walk example: with chances 0.2, 0.5, 0.3 and a roll of 0.6, accu becomes
            // 0.2 and then 0.7, stopping at index 2, so the second variation is returned.
            while (accu < prefabChance && index < m_variations.Count)
            {
                accu += m_variations[index++].SpawnChance;
            }
            return m_variations[index - 1].ResourcdeNodePrefab;
        }

        /// <summary>
        /// All spawn chance should sum up to 1
        /// </summary>
        public void OnBeforeSerialize()
        {
            var sum = 0f;
            foreach (var variation in m_variations)
            {
                sum += variation.SpawnChance;
            }
            // A zero total cannot be divided by, so every entry gets an equal share instead.
            if (sum == 0f)
            {
                ResetChance();
                return;
            }
            foreach (var variation in m_variations)
            {
                variation.SpawnChance /= sum;
            }
        }
        public void OnAfterDeserialize()
        {
        }
    }
}

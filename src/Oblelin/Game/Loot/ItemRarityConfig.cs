using System;
using Oblelin.Engine;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Loot
{
    /// <summary>
    /// Temp item drop scriptable object config
    /// </summary>
    [CreateAssetMenu( fileName = "ItemRarityConfig", menuName = "Oblelin/Config/ItemRarityConfig" )]
    public class ItemRarityConfig : SingletonScriptableObject<ItemRarityConfig>
    {
        /// <summary>
        /// Temp item drop chances for use in serialzed field       
        /// </summary>
        [SerializeField] [Range( 0, 1 )] private float[] m_rarityChances;

        /// <summary>
        /// Sizes the array to one slot per ItemRarity value, so index i always maps to
        /// (ItemRarity)i in Roll.
        /// </summary>
        private void Reset()
        {
            m_rarityChances = new float[Enum.GetValues( typeof( ItemRarity ) ).Length];
        }

        private float DrawElement( float value, GUIContent label )
        {
            return 0;
        }

        /// <summary>
        /// Scales the chances so they sum to 1. For example, 2, 1 and 1 become 0.5, 0.25 and 0.25.
        /// When the total is zero the values are left as they are.
        /// </summary>
        private void Normalize()
        {
            float total = 0.0f;

            // Compute the sum of the ratios.
            for ( int i = 0; i < m_rarityChances.Length; i++ )
            {
                total += m_rarityChances[i];
            }

            // Normalize the ratios.
            if ( total > 0.0f )
            {
                for ( int i = 0; i < m_rarityChances.Length; i++ )
                {
                    m_rarityChances[i] /= total;
                }
            }
        }

        /// <summary>
        /// Rolls a random item rarity.
        /// </summary>
        /// <returns> ItemRarity</returns>
        public ItemRarity Roll()
        {
            // Walks the cumulative sum of the chances. With 0.5, 0.3 and 0.2, a value of 0.6 falls
            // in index 1.
            var val = UnityEngine.Random.value;
            var acc = 0f;

            for ( var i = 0; i < m_rarityChances.Length; i++ )
            {
                acc += m_rarityChances[i];

                if ( val < acc )
                {
                    return (ItemRarity)i;
                }
            }

            // This is reached when the chances sum to less than the drawn value, such as an
            // all-zero or empty array.
            return ItemRarity.Poor;
        }
    }
}

using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Game.General.Scripts.CharacterCustomization.Runtime;
using UnityEngine;

namespace Oblelin.Game.CharacterCustomization
{
    [CreateAssetMenu(menuName = ("Oblelin/CharacterCustomization/" + nameof(CustomizationPartConfig)))]
    public class CustomizationPartConfig : DatabaseObject
    {
        public Sprite Icon           => m_uiIcon;
        public CustomizationPartType Type => m_type;

        [SerializeField] private Sprite m_uiIcon;

        [SerializeField] private CustomizationPartType m_type;

        [SerializeField] private CustomizationData[] m_customizationData;

        /// <summary>
        /// Built from the serialized array after deserialization. For a duplicate gender in that array
        /// the last entry wins.
        /// </summary>
        private readonly Dictionary<Gender, CustomizationData> m_data = new Dictionary<Gender, CustomizationData>();

        public bool ContainsData(Gender gender)
        {
            if (m_data.ContainsKey(Gender.Generic))
            {
                return true;
            }

            return m_data.ContainsKey(gender);
        }

        public CustomizationData GetData(Gender gender)
        {
            //To find data we should first look in generic dict, then in specific gender dict
            if (m_data.ContainsKey(Gender.Generic))
            {
                return m_data[Gender.Generic];
            }

            // Throws KeyNotFoundException if neither Generic nor this gender has data. Call
            // ContainsData first.
            return m_data[gender];
        }

        private void CollectData()
        {
            m_data.Clear();
            foreach (var data in m_customizationData)
            {
                m_data[data.Gender] = data;   
            }
        }

        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            CollectData();
        }
    }
}

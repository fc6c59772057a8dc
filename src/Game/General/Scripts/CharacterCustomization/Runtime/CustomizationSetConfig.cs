/*
 * Database asset holding one part container each for Male and Female. Each method picks the
 * container by gender and forwards the call to it. Generic and any other value throw
 * NotImplementedException, so callers must pass Male or Female.
 */
using System;
using Oblelin.Engine.Database;
using Oblelin.Game.CharacterCustomization;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [CreateAssetMenu(menuName = "Oblelin/CharacterCustomization/CustomizationSetConfig")]
    public class CustomizationSetConfig : DatabaseObject
    {
        /// <summary>
        /// The initializer gives each container its gender, so entries added to it are stamped with
        /// that gender.
        /// </summary>
        [SerializeField]
        private CustomizationContainer m_male = new CustomizationContainer { Gender = Gender.Male };
        [SerializeField]
        private CustomizationContainer m_female = new CustomizationContainer { Gender = Gender.Female };

        public int GetLength(Gender gender)
        {
            switch (gender)
            {
                case Gender.Male: return m_male.Length;
                case Gender.Female: return m_female.Length;

                case Gender.Generic:
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// index counts within the chosen gender's list, from zero to GetLength(gender) minus one.
        /// </summary>
        public Tuple<CustomizationPartType, CustomizationPartConfig> GetAtIndex(Gender gender, int index)
        {
            switch (gender)
            {
                case Gender.Male: return m_male.GetAtIndex(index);
                case Gender.Female: return m_female.GetAtIndex(index);

                case Gender.Generic:
                default: throw new NotImplementedException();
            }
        }

        public bool Contains(Gender gender, CustomizationPartType type)
        {
            switch (gender)
            {
                case Gender.Male: return m_male.Contains(type);
                case Gender.Female: return m_female.Contains(type);

                case Gender.Generic: throw new NotImplementedException();
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Throws for a type the chosen container lacks, so pair it with Contains as
        /// DefaultCustomizer does.
        /// </summary>
        public CustomizationPartConfig Get(Gender gender, CustomizationPartType type)
        {
            switch (gender)
            {
                case Gender.Male: return m_male.Get(type);
                case Gender.Female: return m_female.Get(type);

                case Gender.Generic: throw new NotImplementedException();
                default: throw new NotImplementedException();
            }
        }
    }
}

using System;
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
	[Serializable]
	public struct CharacterUIConfig
	{
		[SerializeField, EnumArray(typeof(Gender))]
		private Sprite[]        m_genderIcons;
		[SerializeField, EnumArray(typeof(VisitorRarityType))]
		private LocalizedString[]  m_rarityNames;

		public Sprite GetGenderIcon(Gender gender)
		{
			return EnumArray<Gender>.GetValue(m_genderIcons, gender);
		}

		public LocalizedString GetRariryName(VisitorRarityType rarity)
		{
			return EnumArray<VisitorRarityType>.GetValue(m_rarityNames, rarity);
		}
	}
}

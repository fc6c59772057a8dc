/*
 * Lets Unity Properties visitors reach eight non-public fields of BaseLevelData by reflection. The
 * level is an int, and the other seven are floats that cover attribute points, skill points and
 * mastery values. The properties are added in the listed order, from m_level to m_masteryB, and
 * visitors meet them in that order.
 */
using System.Reflection;
using Game.Character.Scripts.Level;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes a character's level, its points and the mastery curve.
	/// </summary>
	internal class Game_Character_Scripts_Level_BaseLevelData_PropertyBag : ContainerPropertyBag<BaseLevelData>
	{
		public Game_Character_Scripts_Level_BaseLevelData_PropertyBag()
		{
			// Each property below reads its field by reflection, and the name passed to GetField
			// must match the field exactly, or GetField returns null.
			AddProperty(new m_level());
			AddProperty(new m_attributePoints());
			AddProperty(new m_masteryToLevel());
			AddProperty(new m_skillPoints());
			AddProperty(new m_attributePointsPerLevel());
			AddProperty(new m_skillPointsPerLevel());
			AddProperty(new m_masteryA());
			AddProperty(new m_masteryB());
		}

		class m_level : ReflectedMemberProperty<BaseLevelData, int>
		{
			/// <summary>
			/// The second argument is the name that visitors see, and it is kept equal to the field
			/// name.
			/// </summary>
			public m_level() : base(typeof(BaseLevelData).GetField("m_level", BindingFlags.Instance | BindingFlags.NonPublic), "m_level") { }
		}

		class m_attributePoints : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_attributePoints() : base(typeof(BaseLevelData).GetField("m_attributePoints", BindingFlags.Instance | BindingFlags.NonPublic), "m_attributePoints") { }
		}

		class m_masteryToLevel : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_masteryToLevel() : base(typeof(BaseLevelData).GetField("m_masteryToLevel", BindingFlags.Instance | BindingFlags.NonPublic), "m_masteryToLevel") { }
		}

		/// <summary>
		/// Skill points are floats, like attribute points, so fractional amounts survive a round
		/// trip through these properties.
		/// </summary>
		class m_skillPoints : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_skillPoints() : base(typeof(BaseLevelData).GetField("m_skillPoints", BindingFlags.Instance | BindingFlags.NonPublic), "m_skillPoints") { }
		}

		class m_attributePointsPerLevel : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_attributePointsPerLevel() : base(typeof(BaseLevelData).GetField("m_attributePointsPerLevel", BindingFlags.Instance | BindingFlags.NonPublic), "m_attributePointsPerLevel") { }
		}

		class m_skillPointsPerLevel : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_skillPointsPerLevel() : base(typeof(BaseLevelData).GetField("m_skillPointsPerLevel", BindingFlags.Instance | BindingFlags.NonPublic), "m_skillPointsPerLevel") { }
		}

		class m_masteryA : ReflectedMemberProperty<BaseLevelData, float>
		{
			/// <summary>
			/// m_masteryA and m_masteryB are read and written like the other floats, with no
			/// conversion.
			/// </summary>
			public m_masteryA() : base(typeof(BaseLevelData).GetField("m_masteryA", BindingFlags.Instance | BindingFlags.NonPublic), "m_masteryA") { }
		}

		class m_masteryB : ReflectedMemberProperty<BaseLevelData, float>
		{
			public m_masteryB() : base(typeof(BaseLevelData).GetField("m_masteryB", BindingFlags.Instance | BindingFlags.NonPublic), "m_masteryB") { }
		}
	}
}

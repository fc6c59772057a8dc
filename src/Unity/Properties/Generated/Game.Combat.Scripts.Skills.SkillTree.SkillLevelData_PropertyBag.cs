/*
 * Lets Unity Properties visitors reach the two non-public fields of SkillLevelData, its ConfigId
 * and its int level, by reflection on their names.
 */
using System.Reflection;
using Oblelin.Engine.Database;
using Game.Combat.Scripts.Skills.SkillTree;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes a skill's id and its level.
	/// </summary>
	internal class Game_Combat_Scripts_Skills_SkillTree_SkillLevelData_PropertyBag : ContainerPropertyBag<SkillLevelData>
	{
		public Game_Combat_Scripts_Skills_SkillTree_SkillLevelData_PropertyBag()
		{
			AddProperty(new m_id());
			AddProperty(new m_level());
		}

		class m_id : ReflectedMemberProperty<SkillLevelData, ConfigId>
		{
			/// <summary>
			/// If m_id is renamed, GetField returns null, so this string must follow the field's
			/// name.
			/// </summary>
			public m_id() : base(typeof(SkillLevelData).GetField("m_id", BindingFlags.Instance | BindingFlags.NonPublic), "m_id") { }
		}

		class m_level : ReflectedMemberProperty<SkillLevelData, int>
		{
			public m_level() : base(typeof(SkillLevelData).GetField("m_level", BindingFlags.Instance | BindingFlags.NonPublic), "m_level") { }
		}
	}
}

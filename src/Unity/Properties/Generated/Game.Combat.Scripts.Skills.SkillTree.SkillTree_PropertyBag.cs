/*
 * Lets Unity Properties visitors reach the two non-public lists of SkillTree by reflection: the
 * learned skills as ints and the SkillLevelData entries. Each list type is registered before its
 * property is added, so visitors can step into the elements.
 */
using System.Collections.Generic;
using System.Reflection;
using Game.Combat.Scripts.Skills.SkillTree;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the learned skills and the level of each skill.
	/// </summary>
	internal class Game_Combat_Scripts_Skills_SkillTree_SkillTree_PropertyBag : ContainerPropertyBag<SkillTree>
	{
		public Game_Combat_Scripts_Skills_SkillTree_SkillTree_PropertyBag()
		{
			PropertyBag.RegisterList<SkillTree, List<int>, int>();
			AddProperty(new m_skillsLearned());
			// SkillLevelData elements are then visited through that type's own bag.
			PropertyBag.RegisterList<SkillTree, List<SkillLevelData>, SkillLevelData>();
			AddProperty(new m_skillLevelList());
		}

		class m_skillsLearned : ReflectedMemberProperty<SkillTree, List<int>>
		{
			/// <summary>
			/// The field name must match exactly, because GetField returns null for any other name.
			/// </summary>
			public m_skillsLearned() : base(typeof(SkillTree).GetField("m_skillsLearned", BindingFlags.Instance | BindingFlags.NonPublic), "m_skillsLearned") { }
		}

		class m_skillLevelList : ReflectedMemberProperty<SkillTree, List<SkillLevelData>>
		{
			public m_skillLevelList() : base(typeof(SkillTree).GetField("m_skillLevelList", BindingFlags.Instance | BindingFlags.NonPublic), "m_skillLevelList") { }
		}
	}
}

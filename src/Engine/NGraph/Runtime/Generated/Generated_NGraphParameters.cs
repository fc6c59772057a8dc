/*
 * Each class here is one serializable parameter set deriving from Parameters. Its private
 * SerializeField fields of type NGeneratedParam<T> hold a target instance and argument values, and
 * read-only getters expose them. Classes with an m_propertyInstance field return true from
 * ShowUsePropertyInstance, and the four without one return false. UsePropertyInstance ANDs that
 * flag with the base value, so a set with no instance field never reports true, whatever
 * Parameters holds. No class adds logic beyond these getters, so any reading, defaulting or
 * validation of the values happens in Parameters, in NGeneratedParam or in the code that reads
 * these properties.
 */
namespace Engine.NGraph.Runtime.Generated
{
	/// <summary>
	/// The only serialized value is a PistolWeapon instance, with no argument fields. The six
	/// PistolWeapon classes after this one have exactly the same members and differ only in class
	/// name.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimTrue_: Parameters
	{
		
		/// <summary>
		/// Unity serializes this private field because of SerializeField and matches saved data by
		/// field name, so renaming it loses values already stored under the old name.
		/// </summary>
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		/// <summary>
		/// Returning true marks this set as carrying a target instance, which lets
		/// UsePropertyInstance pass the base flag through instead of forcing false.
		/// </summary>
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		/// <summary>
		/// With ShowUsePropertyInstance fixed at true, the result is exactly
		/// base.UsePropertyInstance: base true gives true, base false gives false.
		/// </summary>
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		/// <summary>
		/// Getter only: no setter exists and nothing in the class assigns m_propertyInstance, so
		/// the field holds only what serialization or reflection writes into it.
		/// </summary>
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same layout as the SetAimTrue set, with a single PistolWeapon instance field and no
	/// arguments; only the class name tells the two apart.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimFalse_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		/// <summary>
		/// Evaluated the same way as in every instance-carrying class here: true &amp;&amp; base,
		/// so the base value decides.
		/// </summary>
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Another PistolWeapon set with only the instance field; none of the PistolWeapon sets carries
	/// an argument field.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetLookAtTrue_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Identical in members to SetLookAtTrue; the false variant has its own class and so its own
	/// serialized data.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetLookAtFalse_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Instance-only PistolWeapon set, laid out like the aim and look-at sets above.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ReloadStart_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Instance-only set paired by name with ReloadStart; the two share no state, each storing its
	/// own instance field.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ReloadEnd_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Last of the PistolWeapon sets and, like the others, serializes nothing but the instance
	/// field.
	/// </summary>
	[System.Serializable]
	public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetReloadDuration_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// The instance field is typed to TestAbs itself. The four classes after this one repeat the
	/// layout with TestAbsImplA through TestAbsImplD as the generic argument, so each set's field
	/// type differs.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestAbs_Void_TestMethod_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbs> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbs> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same as the TestAbs set except that the instance is typed TestAbsImplA.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestAbsImplA_Void_TestMethod_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplA> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplA> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same layout, with the instance typed TestAbsImplB.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestAbsImplB_Void_TestMethod_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplB> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplB> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same layout, with the instance typed TestAbsImplC.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestAbsImplC_Void_TestMethod_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplC> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplC> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same layout, with the instance typed TestAbsImplD; it ends the TestAbs group.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestAbsImplD_Void_TestMethod_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplD> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplD> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Carries two int values and no instance field. ShowUsePropertyInstance therefore returns
	/// false, and UsePropertyInstance is false for every instance of this class.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestStruct1_Void_STestClassMethodF_Int32_Int32: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_b;
		
		/// <summary>
		/// False is what separates the four sets without m_propertyInstance from the rest. Because
		/// &amp;&amp; short-circuits, it also means base.UsePropertyInstance is never evaluated
		/// here.
		/// </summary>
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return false;
			}
		}

		
		/// <summary>
		/// Example: even if base.UsePropertyInstance would return true, false &amp;&amp; true
		/// yields false, so a stored flag in Parameters cannot turn instance use on for this set.
		/// </summary>
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		/// <summary>
		/// The lowercase names a and b mirror the fields m_a and m_b, unlike the PascalCase
		/// PropertyInstance.
		/// </summary>
		public NGeneratedParam<int> a
		{
			get
			{
				return m_a;
			}
		}
		
		public NGeneratedParam<int> b
		{
			get
			{
				return m_b;
			}
		}
	}

	/// <summary>
	/// Same two int fields as the set above, plus an instance field typed TestStruct1, so this set
	/// returns true from ShowUsePropertyInstance.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestStruct1_Void_TestClassMethodF_Int32_Int32: Parameters
	{
		
		/// <summary>
		/// Declared ahead of m_a and m_b. Unity's default Inspector lists serialized fields in
		/// declaration order, so moving it changes the order shown in the editor.
		/// </summary>
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_b;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<int> a
		{
			get
			{
				return m_a;
			}
		}
		
		public NGeneratedParam<int> b
		{
			get
			{
				return m_b;
			}
		}
	}

	/// <summary>
	/// Instance-only set typed to TestClass. Four more TestClass sets follow that add argument
	/// fields to the same instance field.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// The class name's suffix Single_SystemString_Single lines up in order with the fields m_a,
	/// m_b and m_c, which hold float, string and float.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Single_SystemString_Single: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<float> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<string> m_b;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<float> m_c;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<float> a
		{
			get
			{
				return m_a;
			}
		}
		
		/// <summary>
		/// Returns the NGeneratedParam&lt;string&gt; holder rather than a string, so reading the
		/// text goes through NGeneratedParam.
		/// </summary>
		public NGeneratedParam<string> b
		{
			get
			{
				return m_b;
			}
		}
		
		public NGeneratedParam<float> c
		{
			get
			{
				return m_c;
			}
		}
	}

	/// <summary>
	/// The same fields as the three-argument TestClass set plus a fourth float, m_d. The extra
	/// trailing Single in the name matches that field.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Single_SystemString_Single_Single: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<float> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<string> m_b;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<float> m_c;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<float> m_d;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<float> a
		{
			get
			{
				return m_a;
			}
		}
		
		public NGeneratedParam<string> b
		{
			get
			{
				return m_b;
			}
		}
		
		public NGeneratedParam<float> c
		{
			get
			{
				return m_c;
			}
		}
		
		/// <summary>
		/// Like a, b and c, d is read-only and returns the holder field directly.
		/// </summary>
		public NGeneratedParam<float> d
		{
			get
			{
				return m_d;
			}
		}
	}

	/// <summary>
	/// TestClass set with the instance field plus two int fields. It has the same argument fields
	/// as the TestStruct1 sets but a different instance type.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Int32_Int32: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_b;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<int> a
		{
			get
			{
				return m_a;
			}
		}
		
		public NGeneratedParam<int> b
		{
			get
			{
				return m_b;
			}
		}
	}

	/// <summary>
	/// No instance field, only two ints, so it is one of the sets for which UsePropertyInstance is
	/// always false.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_Int32_Int32: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_a;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<int> m_b;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return false;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<int> a
		{
			get
			{
				return m_a;
			}
		}
		
		public NGeneratedParam<int> b
		{
			get
			{
				return m_b;
			}
		}
	}

	/// <summary>
	/// Holds a single TestEnum value and no instance field, so ShowUsePropertyInstance returns
	/// false.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_EngineNGraphRuntimeNodesBaseTestEnum: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestEnum> m_a;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return false;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		/// <summary>
		/// The property type is NGeneratedParam&lt;TestEnum&gt;, not the enum itself, so callers
		/// get the holder and read the enum value through it.
		/// </summary>
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestEnum> a
		{
			get
			{
				return m_a;
			}
		}
	}

	/// <summary>
	/// Mirrors the TestEnum set but with TestBEnum as the field type. Both classes name the field
	/// m_a, yet they serialize separately because they are different classes.
	/// </summary>
	[System.Serializable]
	public class EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_EngineNGraphRuntimeNodesBaseTestBEnum: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestBEnum> m_a;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return false;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestBEnum> a
		{
			get
			{
				return m_a;
			}
		}
	}

	/// <summary>
	/// Carries a GuardianAISkillAgent instance and one GuardianSkillEnum argument. This is the only
	/// argument in this group not named with a single letter.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAIGuardianAISkillAgent_Void_InterruptSkill_OblelinGameAIGuardianSkillEnum: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
		
		/// <summary>
		/// The serialized name m_skillKey ties saved data to this field. As with every field here,
		/// renaming it loses previously stored values.
		/// </summary>
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> m_skillKey;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		/// <summary>
		/// Exposes the holder for the GuardianSkillEnum argument; it is read-only, like
		/// PropertyInstance.
		/// </summary>
		public NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> skillKey
		{
			get
			{
				return m_skillKey;
			}
		}
	}

	/// <summary>
	/// Same two fields as the InterruptSkill set, an agent instance and a skill key, stored
	/// independently under this class.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAIGuardianAISkillAgent_Void_FailSkill_OblelinGameAIGuardianSkillEnum: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> m_skillKey;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> skillKey
		{
			get
			{
				return m_skillKey;
			}
		}
	}

	/// <summary>
	/// Third GuardianAISkillAgent set with the identical instance and skill key layout.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAIGuardianAISkillAgent_Void_StartSkillMovement_OblelinGameAIGuardianSkillEnum: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> m_skillKey;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum> skillKey
		{
			get
			{
				return m_skillKey;
			}
		}
	}

	/// <summary>
	/// Instance-only set typed to GuardianAnomalyLogic, with no argument fields.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAIGuardianAnomalyLogic_Void_SetHatredTarget_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same GuardianAnomalyLogic instance layout as the SetHatredTarget set.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAIGuardianAnomalyLogic_Void_StartDefaultMovement_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Instance-only set typed to CircularRingGoalAIMovementAgent. The Update, Interrupt and OnEnd
	/// sets that follow share this exact layout.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAICircularRingGoalAIMovementAgent_Void_Start_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Same CircularRingGoalAIMovementAgent layout; only the class name differs from the Start set.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAICircularRingGoalAIMovementAgent_Void_Update_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Instance-only CircularRingGoalAIMovementAgent set, with ShowUsePropertyInstance true like
	/// the others in its group.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAICircularRingGoalAIMovementAgent_Void_Interrupt_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

	/// <summary>
	/// Final set; it holds only the CircularRingGoalAIMovementAgent instance, like the three sets
	/// above it.
	/// </summary>
	[System.Serializable]
	public class OblelinGameAICircularRingGoalAIMovementAgent_Void_OnEnd_: Parameters
	{
		
		[UnityEngine.SerializeField]
		private NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> m_propertyInstance;
		
		protected override bool ShowUsePropertyInstance
		{
			get
			{
				return true;
			}
		}

		
		public override bool UsePropertyInstance
		{
			get
			{
				return ShowUsePropertyInstance && base.UsePropertyInstance;
			}
		}
		
		public NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> PropertyInstance
		{
			get
			{
				return m_propertyInstance;
			}
		}
	}

}

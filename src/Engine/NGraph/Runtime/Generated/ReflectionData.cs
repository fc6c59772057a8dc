/*
 * Defines typed parameter objects for an NGraph processor and holders for the inputs of
 * Boolean-returning calls. The enum property params find their value at run time in a two-level
 * dictionary. They index it first by TypeData.Index and then by PropertyData.Index, and invoke the
 * stored Func with the current NProcessor. The const params instead return a Unity-serialized
 * field and ignore the processor, and both enum kinds satisfy IEnum by casting the resolved value
 * to int. Each Parameters subclass stores serialized NGeneratedParam references for a target
 * instance or for method arguments, and gates UsePropertyInstance on its own
 * ShowUsePropertyInstance flag.
 */
using System;
using System.Collections.Generic;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Utils;
using Engine.NGraph.Runtime.Generated;

namespace Engine.NGraph.Runtime.Generated
{
    /// <summary>
    /// Resolves a RollType from the graph; which getter runs depends on the TypeData and
    /// PropertyData indices held by the base class, so both must match an entry in m_funcMap.
    /// </summary>
    public class NGameGeneralScriptsPlayerRollTypeEnumPropertyParam : NPropertyGeneratedParam<Game.General.Scripts.Player.RollType>, IEnum
    {
        /// <summary>
        /// Indexes the outer map by TypeData.Index and the inner one by PropertyData.Index; the
        /// Dictionary indexer throws KeyNotFoundException when either index has no entry, so an
        /// unmatched pair fails here instead of yielding a default RollType.
        /// </summary>
        public override Game.General.Scripts.Player.RollType GetValue(NProcessor processor)
            => m_funcMap[TypeData.Index][PropertyData.Index](processor);

        /// <summary>
        /// Exposes the enum through IEnum as its underlying integer, e.g. a RollType member
        /// declared with value 2 yields 2; it goes through GetValue, so the same lookup rules and
        /// exceptions apply.
        /// </summary>
        public int GetIntValue(NProcessor processor)
            => (int)GetValue(processor);

        /// <summary>
        /// Holds one outer key with one inner key, so exactly one index pair resolves; the getter
        /// fetches a RollLogic for the processor via NTarget.Get and reads its RollType on every
        /// call, so changes to that property show up immediately.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, Game.General.Scripts.Player.RollType>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, Game.General.Scripts.Player.RollType>>>()
        {{ -1071577140212162809L, new Dictionary<long, Func<NProcessor, Game.General.Scripts.Player.RollType>>(){{ 7537040895784506606L, (NProcessor p) => NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).RollType } } }};
    }

    /// <summary>
    /// Supplies a fixed GameState chosen in serialized data rather than one read from a running
    /// object.
    /// </summary>
    public class NGameStateConstEnumParam : NConstGeneratedParam<GameState>, IEnum
    {
        /// <summary>
        /// Holds the enum's zero value until Unity deserializes a stored value into it.
        /// </summary>
        [UnityEngine.SerializeField] private GameState m_value = default;
        /// <summary>
        /// Ignores the processor entirely, so every processor receives the same stored value.
        /// </summary>
        public override GameState GetValue(NProcessor processor)
            => m_value;

        /// <summary>
        /// Casts the stored enum, so a field left at its default returns 0.
        /// </summary>
        public int GetIntValue(NProcessor processor)
            => (int)GetValue(processor);

    }

    /// <summary>
    /// Uses the same two-level lookup as the RollType property param, but here two source types map
    /// to GameState.
    /// </summary>
    public class NGameStateEnumPropertyParam : NPropertyGeneratedParam<GameState>, IEnum
    {
        public override GameState GetValue(NProcessor processor)
            => m_funcMap[TypeData.Index][PropertyData.Index](processor);

        public int GetIntValue(NProcessor processor)
            => (int)GetValue(processor);

        /// <summary>
        /// Both outer entries share the same inner key, so when PropertyData.Index matches it,
        /// TypeData.Index alone picks the source; both lambdas ignore p and read GameState through
        /// a type name, so the result does not depend on which processor asks.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, GameState>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, GameState>>>()
        {{ 4320824884302337881L, new Dictionary<long, Func<NProcessor, GameState>>(){{ 154947018372098971L, (NProcessor p) => Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour.GameState } } }, { -4947430949073826033L, new Dictionary<long, Func<NProcessor, GameState>>(){{ 154947018372098971L, (NProcessor p) => Game.Drone.DroneLogic.GameState } } }};
    }

    /// <summary>
    /// Boolean counterpart of the const GameState param; it does not implement IEnum because there
    /// is no enum to cast.
    /// </summary>
    public class NSystemBooleanConstParam : NConstGeneratedParam<bool>
    {
        /// <summary>
        /// Reads as false until a serialized value is loaded.
        /// </summary>
        [UnityEngine.SerializeField] private bool m_value = default;
        public override bool GetValue(NProcessor processor)
            => m_value;
    }
}

namespace Engine.NGraph.Runtime.Generated
{
    /// <summary>
    /// Serialized inputs for a Boolean-returning member of RollLogic; m_propertyInstance is the
    /// NGeneratedParam that supplies the RollLogic object.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Boolean_Recharge_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        /// <summary>
        /// UsePropertyInstance can only be true when ShowUsePropertyInstance is; since the flag is
        /// true here, the result is whatever base.UsePropertyInstance reports.
        /// </summary>
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        /// <summary>
        /// Read-only view of the serialized field; no setter is exposed, so callers cannot swap the
        /// source at run time through this class.
        /// </summary>
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Same shape as the RollLogic holder, but the instance source yields a DroneLogic.
    /// </summary>
    [Serializable]
    public class GameDroneDroneLogic_Boolean_CanInteract_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Drone.DroneLogic> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Drone.DroneLogic> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Same single-field pattern, with m_propertyInstance typed to CombatDashActiveSkill.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsSkillsCombatDashActiveSkill_Boolean_IsDashAllowed_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Same pattern for a Shooter instance; the base setting still decides UsePropertyInstance
    /// because the show flag is true.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewWeaponsShooterShooter_Boolean_Action_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// First of four PistolWeapon holders. They differ only in class name, so each serialized
    /// holder keeps its own independent m_propertyInstance.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_PrimaryAction_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Second PistolWeapon holder; its structure matches the PrimaryAction one field for field.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_SecondaryAction_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Third PistolWeapon holder, again with a single instance source and the show flag set.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_ExecuteSkill_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Fourth PistolWeapon holder. Like the other three, it declares no argument fields, so the
    /// call it describes takes only the instance.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_UpdateGunDownCooldown_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// First of two Trigger holders; both store only a Trigger instance source.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_Boolean_CheckCondition_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Second Trigger holder, structurally identical to the CheckCondition one.
    /// </summary>
    [Serializable]
    public class GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_Boolean_CheckUpdate_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// ShowUsePropertyInstance is false here, so UsePropertyInstance is false whatever the base
    /// reports. The Animator arrives as an ordinary argument in m_animator, next to a serialized
    /// NBooleanAnimParam.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeUtilsNAnimatorUtils_Boolean_GetBoolean_UnityEngineAnimator_EngineNGraphRuntimeNBooleanAnimParam : Parameters
    {
        /// <summary>
        /// Argument slot filled through NGeneratedParam, so it is resolved from the graph rather
        /// than stored as a plain Animator reference.
        /// </summary>
        [UnityEngine.SerializeField] private NGeneratedParam<UnityEngine.Animator> m_animator;
        /// <summary>
        /// Stored directly as NBooleanAnimParam rather than wrapped in NGeneratedParam, unlike the
        /// animator slot.
        /// </summary>
        [UnityEngine.SerializeField] private NBooleanAnimParam m_animParam;

        protected override bool ShowUsePropertyInstance => false;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<UnityEngine.Animator> animator => m_animator;
        public NBooleanAnimParam animParam => m_animParam;
    }

    /// <summary>
    /// Four argument slots and no instance source: an Animator, an NFloatAnimParam, and two
    /// NGeneratedParam&lt;float&gt; values. As with the GetBoolean holder, the show flag keeps
    /// UsePropertyInstance false.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeUtilsNAnimatorUtils_Boolean_MoveTowards_UnityEngineAnimator_EngineNGraphRuntimeNFloatAnimParam_Single_Single : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<UnityEngine.Animator> m_animator;
        [UnityEngine.SerializeField] private NFloatAnimParam m_animParam;
        /// <summary>
        /// target and speed have the same type, so only their field order and names tell them apart
        /// when wiring.
        /// </summary>
        [UnityEngine.SerializeField] private NGeneratedParam<float> m_target;
        [UnityEngine.SerializeField] private NGeneratedParam<float> m_speed;

        protected override bool ShowUsePropertyInstance => false;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<UnityEngine.Animator> animator => m_animator;
        public NFloatAnimParam animParam => m_animParam;
        public NGeneratedParam<float> target => m_target;
        public NGeneratedParam<float> speed => m_speed;
    }

    /// <summary>
    /// First of three TestStruct1 holders that take an instance through m_propertyInstance; the S
    /// variant below stores nothing.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodC_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Same instance-only shape as the C variant, with its own separate serialized field.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethod_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Third TestStruct1 holder with an instance source; its fields match the two above.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodB_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestStruct1> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Declares no serialized fields and forces UsePropertyInstance to false, so it stores neither
    /// an instance nor arguments.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodS_ : Parameters
    {
        protected override bool ShowUsePropertyInstance => false;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

    }

    /// <summary>
    /// First of three TestClass holders with an instance source, mirroring the TestStruct1 group.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodC_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Same instance-only layout as the other TestClass holders.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethod_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Third TestClass holder; the show flag is true, so the base value decides
    /// UsePropertyInstance.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodB_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Like the TestStruct1 S holder, it has no fields and UsePropertyInstance is always false.
    /// </summary>
    [Serializable]
    public class EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodS_ : Parameters
    {
        protected override bool ShowUsePropertyInstance => false;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

    }

    /// <summary>
    /// Instance-only holder whose source yields a GuardianAISkillAgent.
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAISkillAgent_Boolean_NotAnySkillReady_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// First of two GuardianAnomalyLogic holders; each keeps its own instance source.
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAnomalyLogic_Boolean_DecideUseDistanceBasedSkillSelection_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Second GuardianAnomalyLogic holder, matching the one above field for field.
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAnomalyLogic_Boolean_SearchTargets_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Oblelin.Game.AI.GuardianAnomalyLogic> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Final holder in the same pattern. The show flag is true, so base.UsePropertyInstance alone
    /// decides whether m_propertyInstance is used.
    /// </summary>
    [Serializable]
    public class OblelinGameAICircularRingGoalAIMovementAgent_Boolean_SuccessRestartCheck_ : Parameters
    {
        [UnityEngine.SerializeField] private NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Oblelin.Game.AI.CircularRingGoalAIMovementAgent> PropertyInstance => m_propertyInstance;
    }

}

/*
 * Evaluates a bool by calling one game or engine method picked from a two-level lookup table.
 * GetValue uses TypeData.Index to choose the inner table for a target type, then MethodData.Index
 * to choose an invoker, and passes the processor and Params to it. Each invoker casts Params to
 * its own generated settings class, shaped like the Trigger wrappers. It then calls the method
 * either on the instance that wrapper's PropertyInstance resolves or on the component NTarget.Get
 * returns for the processor. Static and NAnimatorUtils entries skip that choice. Nothing is
 * cached, so every GetValue call runs the target method again.
 */
using System.Collections.Generic;

namespace Engine.NGraph.Runtime.Generated
{
    /// <summary>
    /// TypeData, MethodData and Params are inherited; GetValue reads them but this class never sets
    /// them, so a configured node must carry indexes that exist in the table below. Params must be
    /// an instance of the settings class that the chosen invoker expects. Otherwise the cast inside
    /// the lambda throws InvalidCastException before any game method runs. This applies to the
    /// static TestStructMethodS and TestClassMethodS entries too, which perform the cast even
    /// though they never use the result.
    /// </summary>
    public class NSystemBooleanMethodParam : NMethodGeneratedParam<bool>
    {
        /// <summary>
        /// Outer keys select the declaring type and inner keys select the method; an inner key is
        /// only looked up inside the table its outer key picked. The field initializer runs per
        /// object, so every instance builds the whole table. Example: TypeData.Index
        /// 4760207238185124464 with MethodData.Index -2544481007753725725 casts Params to the
        /// PistolWeapon ExecuteSkill settings. When UsePropertyInstance is false, it calls
        /// ExecuteSkill on NTarget.Get&lt;PistolWeapon&gt;(processor). The two NAnimatorUtils
        /// entries instead resolve animator, target and speed through GetValue on each call and
        /// pass animParam as stored.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, System.Func<NProcessor, Parameters, bool>>> m_funcMap = new Dictionary<long, Dictionary<long, System.Func<NProcessor, Parameters, bool>>>
        {
            {-1071577140212162809, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-5721625104653622002, (p, pr) => {var w = (GameGeneralScriptsPlayerRollLogic_Boolean_Recharge_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).Recharge(); } else { return NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).Recharge(); }}},
                }
            },
            {-4947430949073826033, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {2565713435707634904, (p, pr) => {var w = (GameDroneDroneLogic_Boolean_CanInteract_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).CanInteract(); } else { return NTarget.Get<Game.Drone.DroneLogic>(p).CanInteract(); }}},
                }
            },
            {-8625544368020855378, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-3407296034222131592, (p, pr) => {var w = (GameCombatScriptsSkillsCombatDashActiveSkill_Boolean_IsDashAllowed_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).IsDashAllowed(); } else { return NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).IsDashAllowed(); }}},
                }
            },
            {6680959865443268376, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-6045282102325895140, (p, pr) => {var w = (GameCombatScriptsWeapons_NewWeaponsShooterShooter_Boolean_Action_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).Action(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter>(p).Action(); }}},
                }
            },
            {4760207238185124464, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {6908239430961256682, (p, pr) => {var w = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_PrimaryAction_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).PrimaryAction(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).PrimaryAction(); }}},
                    {-160655794254283179, (p, pr) => {var w = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_SecondaryAction_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).SecondaryAction(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SecondaryAction(); }}},
                    {-2544481007753725725, (p, pr) => {var w = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_ExecuteSkill_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).ExecuteSkill(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ExecuteSkill(); }}},
                    {-906954525239946804, (p, pr) => {var w = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Boolean_UpdateGunDownCooldown_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).UpdateGunDownCooldown(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).UpdateGunDownCooldown(); }}},
                }
            },
            {9169613934275635322, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-5918702504511692433, (p, pr) => {var w = (GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_Boolean_CheckCondition_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).CheckCondition(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger>(p).CheckCondition(); }}},
                    {-7092929845238354117, (p, pr) => {var w = (GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_Boolean_CheckUpdate_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).CheckUpdate(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger>(p).CheckUpdate(); }}},
                }
            },
            {5344865227682983388, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {270704060804145467, (p, pr) => {var w = (EngineNGraphRuntimeUtilsNAnimatorUtils_Boolean_GetBoolean_UnityEngineAnimator_EngineNGraphRuntimeNBooleanAnimParam) pr; return Engine.NGraph.Runtime.Utils.NAnimatorUtils.GetBoolean(w.animator.GetValue(p), w.animParam); }},
                    {-6096308831906595342, (p, pr) => {var w = (EngineNGraphRuntimeUtilsNAnimatorUtils_Boolean_MoveTowards_UnityEngineAnimator_EngineNGraphRuntimeNFloatAnimParam_Single_Single) pr; return Engine.NGraph.Runtime.Utils.NAnimatorUtils.MoveTowards(w.animator.GetValue(p), w.animParam, w.target.GetValue(p), w.speed.GetValue(p)); }},
                }
            },
            {7073498378079309126, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {2882212627495898497, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodC_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestStructMethodC(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).TestStructMethodC(); }}},
                    {-1254796495668078108, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethod_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestStructMethod(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).TestStructMethod(); }}},
                    {1468661399394050739, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodB_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestStructMethodB(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).TestStructMethodB(); }}},
                    {-7613419769846468274, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestStruct1_Boolean_TestStructMethodS_) pr; return Engine.NGraph.Runtime.Nodes.Base.TestStruct1.TestStructMethodS(); }},
                }
            },
            {-6214576252810481538, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {1576921359295070992, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodC_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestClassMethodC(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodC(); }}},
                    {-7096059713205812161, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethod_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestClassMethod(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethod(); }}},
                    {-4867958909058078048, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodB_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).TestClassMethodB(); } else { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodB(); }}},
                    {-7422263995831815777, (p, pr) => {var w = (EngineNGraphRuntimeNodesBaseTestClass_Boolean_TestClassMethodS_) pr; return Engine.NGraph.Runtime.Nodes.Base.TestClass.TestClassMethodS(); }},
                }
            },
            {1206300520311871769, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-8722557270175628814, (p, pr) => {var w = (OblelinGameAIGuardianAISkillAgent_Boolean_NotAnySkillReady_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).NotAnySkillReady(); } else { return NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).NotAnySkillReady(); }}},
                }
            },
            {2117622922595517382, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {-6128424837797679414, (p, pr) => {var w = (OblelinGameAIGuardianAnomalyLogic_Boolean_DecideUseDistanceBasedSkillSelection_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).DecideUseDistanceBasedSkillSelection(); } else { return NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).DecideUseDistanceBasedSkillSelection(); }}},
                    {-4020521705352188257, (p, pr) => {var w = (OblelinGameAIGuardianAnomalyLogic_Boolean_SearchTargets_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).SearchTargets(); } else { return NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).SearchTargets(); }}},
                }
            },
            {-1969854084452708759, new Dictionary<long, System.Func<NProcessor, Parameters, bool>>
                {
                    {5964847084262168020, (p, pr) => {var w = (OblelinGameAICircularRingGoalAIMovementAgent_Boolean_SuccessRestartCheck_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).SuccessRestartCheck(); } else { return NTarget.Get<Oblelin.Game.AI.CircularRingGoalAIMovementAgent>(p).SuccessRestartCheck(); }}},
                }
            },
        };

        /// <summary>
        /// Does two Dictionary lookups per call. A TypeData or MethodData index with no entry
        /// throws KeyNotFoundException rather than yielding false. The returned bool is exactly
        /// what the invoked method returns, with no default or fallback. Exceptions raised while
        /// resolving the instance, whether by PropertyInstance.GetValue or NTarget.Get, or raised
        /// by the target method itself, reach the caller unchanged. Any side effects of that
        /// method, such as RollLogic.Recharge or PistolWeapon.UpdateGunDownCooldown, happen on
        /// every evaluation, so how often a graph evaluates this param decides how often they
        /// occur.
        /// </summary>
        public override bool GetValue(NProcessor processor)
        {
            // The index order must match the nesting of m_funcMap: type first, then method.
            // Swapping them would search for a method key among type keys and throw. Params is
            // handed over untouched and only cast inside the selected lambda.
            return m_funcMap[TypeData.Index][MethodData.Index](processor, Params);
        }
    }
}

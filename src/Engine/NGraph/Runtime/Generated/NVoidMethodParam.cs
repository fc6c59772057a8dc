/*
 * Calls one void method, chosen by two numeric keys, on a player, drone, skill, weapon, AI or test
 * object and reports 0 as its value. GetValue reads TypeData.Index and MethodData.Index, which
 * this class uses but never assigns, finds an action in the two-level m_funcMap and hands it the
 * processor and Params. Each action casts Params to the parameter class made for that exact
 * method. It then picks the receiver, reads any argument inputs through GetValue(p) and makes the
 * call. Static entries skip the receiver choice, and no action returns anything, so the int result
 * carries no data.
 */
#pragma warning disable CS1591
// ReSharper disable UseArrayCreationExpression
// ReSharper disable DelegateSubtraction
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantUsingDirective
// ReSharper disable ConvertToAutoProperty
// ReSharper disable AutoPropertyCanBeMadeGetOnly.Local
// ReSharper disable UseIndexFromEndExpression
// ReSharper disable ConvertToAutoPropertyGetterOnly
// ReSharper disable ConvertIfStatementToNullCoalescingAssignment
// ReSharper disable ConvertToUsingDeclaration
// ReSharper disable RedundantSuppressNullableWarningExpression

using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Game.General.Scripts.Player;
using UnityEngine;
using Cinemachine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Playables;
using Unity.Mathematics;
using Game.General.Scripts;
using static Game.General.Scripts.Player.PlayerCharacterLogic;
using UnityEngine.Timeline;
using Game.Drone;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.AttackDrone;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;
using Engine.NGraph.Runtime.Nodes.Base;
using Oblelin.Game.AI;
namespace Engine.NGraph.Runtime.Generated
{
    /// <summary>
    /// Derives from the int-valued generic base so a void call can stand where an int-valued
    /// parameter is expected. It declares only GetValue and the table; TypeData, MethodData and
    /// Params are read here but come from outside this class, so they must already hold matching
    /// values before GetValue runs.
    /// </summary>
    public class NVoidMethodParam : NMethodGeneratedParam<int>, IVoid
    {
        /// <summary>
        /// Performs the chosen call for its side effect and returns 0 whichever method ran. The
        /// outer indexer lookup uses TypeData.Index and the inner one uses MethodData.Index.
        /// Dictionary's indexer throws KeyNotFoundException when either key is missing, so an
        /// unlisted type or method stops here with an exception instead of silently doing nothing.
        /// </summary>
        public override int GetValue(NProcessor processor)
        {
            // For example, TypeData.Index 4760207238185124464 with MethodData.Index
            // 2573833402462863866 runs the entry that calls ReloadStart on a PistolWeapon. Any
            // exception from the action, including a failed cast of Params, leaves GetValue at
            // this line, so the return below is reached only after a completed call.
            m_funcMap[TypeData.Index][MethodData.Index](processor, Params);
            // The result is fixed at 0 because every action in the table is void; nothing from the
            // called method is passed back.
            return 0;
        }

        /// <summary>
        /// Maps an outer type key to an inner map from method key to action. The field initializer
        /// runs once per NVoidMethodParam instance, so each instance builds and holds its own copy
        /// of the whole table. readonly stops the reference from being replaced after construction,
        /// but the dictionaries themselves stay mutable. The collection initializer calls Add,
        /// which throws ArgumentException on a repeated key, so each method key may occur only once
        /// inside one inner map. The same inner key does appear under several outer keys when
        /// method name and parameter list match, so a method key alone never identifies a call.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Action<NProcessor, Parameters>>> m_funcMap = new Dictionary<long, Dictionary<long, Action<NProcessor, Parameters>>>()
        {
            {4320824884302337881L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-7816217175311890109L, (p, pr) => {
                    // Every entry under outer key 4320824884302337881 targets
                    // PlayerCharacterLogic.PlayerBehaviour, a type nested in PlayerCharacterLogic.
                    // Each entry casts Params to its own generated class. If the node holds a
                    // parameter object of any other class, the cast throws InvalidCastException
                    // before a receiver is found or a method runs.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_EmptyUpdateWeapons_) pr;
                    // With UsePropertyInstance true, the receiver is whatever the PropertyInstance
                    // input yields for this processor. A graph can then act on a behaviour chosen
                    // by another node instead of the one found by type.
                    if (param.UsePropertyInstance) {
                        // The input is evaluated anew on each GetValue, so a PropertyInstance
                        // whose value changes between calls sends successive calls to different
                        // objects.
                        param.PropertyInstance.GetValue(p).EmptyUpdateWeapons();
                    }
                    else {
                        // With UsePropertyInstance false, the receiver is found by type alone
                        // through NTarget.Get with the processor. Which instance runs the method
                        // then depends on that lookup, not on anything stored in the parameter
                        // object.
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).EmptyUpdateWeapons();
                    }
                } },
                {-3334877319101984209L, (p, pr) => {
                    // UpdateWeapons has its own key and parameter class apart from
                    // EmptyUpdateWeapons above. Switching a node between the two means changing
                    // MethodData and Params together, or the cast fails.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateWeapons_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdateWeapons();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).UpdateWeapons();
                    }
                } },
                {-3545659112676311663L, (p, pr) => {
                    // Like the other parameterless entries, this one passes nothing from the
                    // graph; the parameter class matters here only for UsePropertyInstance and
                    // PropertyInstance.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdatePassiveSkills_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdatePassiveSkills();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).UpdatePassiveSkills();
                    }
                } },
                {5186321946335480100L, (p, pr) => {
                    // EnableWeapon and the DisableWeapon entry below are separate keys, not one
                    // method with a flag. Turning the weapon on and off from a graph therefore
                    // takes two nodes or two key changes.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_EnableWeapon_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).EnableWeapon();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).EnableWeapon();
                    }
                } },
                {-1162380541994629006L, (p, pr) => {
                    // Same receiver rule as EnableWeapon. The two entries share no state in this
                    // table, so nothing here stops a disable from running when no enable came
                    // first.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_DisableWeapon_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).DisableWeapon();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).DisableWeapon();
                    }
                } },
                {113900314561623955L, (p, pr) => {
                    // UpdateMovement runs once per GetValue. How often movement is updated is set
                    // by how often the graph evaluates this node, not by anything in this table.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateMovement_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdateMovement();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).UpdateMovement();
                    }
                } },
                {1442933710279649013L, (p, pr) => {
                    // The first entry so far with a graph argument: the active input is read
                    // through GetValue(p) on each call, so the value passed is the input's current
                    // one, not one fixed when the table was built.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_SetDodgeDamageAffect_Boolean) pr;
                    if (param.UsePropertyInstance) {
                        // C# evaluates the receiver before the argument.
                        // PropertyInstance.GetValue(p) therefore runs before active.GetValue(p),
                        // and any side effects of the two inputs happen in that order.
                        param.PropertyInstance.GetValue(p).SetDodgeDamageAffect(param.active.GetValue(p));
                    }
                    else {
                        // On this branch the call to NTarget.Get comes first, then active is read.
                        // The argument path is the same as in the PropertyInstance branch, so both
                        // branches pass the same kind of value.
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).SetDodgeDamageAffect(param.active.GetValue(p));
                    }
                } },
                {7490677896072417571L, (p, pr) => {
                    // Roll takes no graph input. Any distance or direction it uses comes from the
                    // receiver, since this entry passes none.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Roll_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Roll();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Roll();
                    }
                } },
                {-3595923766776809360L, (p, pr) => {
                    // Knockback is called without a source or force argument from the graph; the
                    // parameter class only chooses the receiver.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Knockback_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Knockback();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Knockback();
                    }
                } },
                {7154168559961078566L, (p, pr) => {
                    // UpdateLimiters, like the other Update entries in this map, runs once per
                    // evaluation of the node.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateLimiters_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdateLimiters();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).UpdateLimiters();
                    }
                } },
                {6272741766736422307L, (p, pr) => {
                    // Die and the Revive entry below each resolve their receiver afresh per call.
                    // With UsePropertyInstance off, both act on whatever NTarget.Get returns at
                    // the moment each node is evaluated.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Die_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Die();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Die();
                    }
                } },
                {9052042364607004353L, (p, pr) => {
                    // Revive is a separate key from Die. This table keeps no record of whether Die
                    // ran first, so the order between them is up to the graph.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Revive_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Revive();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Revive();
                    }
                } },
                {-118475918532450718L, (p, pr) => {
                    // The inner key -118475918532450718 is the same one used for Interact under
                    // DroneInteractionLogic. Only the outer key decides which class's Interact
                    // runs.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Interact_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Interact();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Interact();
                    }
                } },
                {-4221062427447427309L, (p, pr) => {
                    // Stand has its own key and passes nothing from the graph.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Stand_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Stand();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).Stand();
                    }
                } },
                {-8747713239770463718L, (p, pr) => {
                    // This is the last entry in the PlayerBehaviour map. Adding a method for this
                    // type means a new pair inside this inner initializer, with a key not already
                    // present in it, or construction of every instance throws.
                    var param = (GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_HandleTimeline_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).HandleTimeline();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).HandleTimeline();
                    }
                } },
            }},
            {-1071577140212162809L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-6209347349899063138L, (p, pr) => {
                    // Outer key -1071577140212162809 selects
                    // Game.General.Scripts.Player.RollLogic. Its five entries are all
                    // parameterless and use the same two-way receiver choice as the
                    // PlayerBehaviour entries.
                    var param = (GameGeneralScriptsPlayerRollLogic_Void_ChargeIncreased_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ChargeIncreased();
                    }
                    else {
                        // Without a PropertyInstance, the RollLogic is fetched by type for the
                        // processor. This lookup happens again on every call rather than being
                        // cached in the parameter object.
                        NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).ChargeIncreased();
                    }
                } },
                {-1667524852724216096L, (p, pr) => {
                    // RollStart is called on its own; nothing in this table pairs it with RollEnd,
                    // so matching start and end calls are the graph's to keep.
                    var param = (GameGeneralScriptsPlayerRollLogic_Void_RollStart_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).RollStart();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).RollStart();
                    }
                } },
                {-438169157491438388L, (p, pr) => {
                    // RollEnd has a separate key and parameter class from RollStart, so each needs
                    // its own correctly typed Params.
                    var param = (GameGeneralScriptsPlayerRollLogic_Void_RollEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).RollEnd();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).RollEnd();
                    }
                } },
                {-3410980651225318548L, (p, pr) => {
                    // PowerRollVfxBegin and the PowerRollVfxEnd entry below form a begin and end
                    // pair of keys. As with RollStart and RollEnd, this table does not enforce
                    // their order.
                    var param = (GameGeneralScriptsPlayerRollLogic_Void_PowerRollVfxBegin_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PowerRollVfxBegin();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).PowerRollVfxBegin();
                    }
                } },
                {-6873375532456121005L, (p, pr) => {
                    // PowerRollVfxEnd ends this inner map. RollLogic has no entries outside these
                    // five, so any other method key under this outer key throws on lookup.
                    var param = (GameGeneralScriptsPlayerRollLogic_Void_PowerRollVfxEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PowerRollVfxEnd();
                    }
                    else {
                        NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).PowerRollVfxEnd();
                    }
                } },
            }},
            {5720086317302086273L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-118475918532450718L, (p, pr) => {
                    // DroneInteractionLogic shares the Interact key with PlayerBehaviour. A node
                    // set to this outer key but holding PlayerBehaviour's parameter object fails
                    // the cast, because the parameter class differs for each declaring type.
                    var param = (GameDroneDroneInteractionLogic_Void_Interact_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Interact();
                    }
                    else {
                        // Resolved by type as Game.Drone.DroneInteractionLogic, so this drone
                        // entry never reaches a PlayerBehaviour even though the method key is the
                        // same.
                        NTarget.Get<Game.Drone.DroneInteractionLogic>(p).Interact();
                    }
                } },
                {9169504689140209578L, (p, pr) => {
                    // SelectInteractable takes no input; which interactable gets selected is not
                    // passed from the graph by this entry.
                    var param = (GameDroneDroneInteractionLogic_Void_SelectInteractable_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SelectInteractable();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneInteractionLogic>(p).SelectInteractable();
                    }
                } },
            }},
            {-4947430949073826033L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {4058337033593002545L, (p, pr) => {
                    // Outer key -4947430949073826033 selects DroneLogic. WeaponAttack's key
                    // appears only here, while WeaponIdle's key -6041387006867614832 also appears
                    // under SpringDroneCombatLogic and MinigunDroneLogic.
                    var param = (GameDroneDroneLogic_Void_WeaponAttack_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).WeaponAttack();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneLogic>(p).WeaponAttack();
                    }
                } },
                {-6041387006867614832L, (p, pr) => {
                    // WeaponIdle is one of three same-keyed entries. Only the outer key separates
                    // this DroneLogic call from the other two.
                    var param = (GameDroneDroneLogic_Void_WeaponIdle_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).WeaponIdle();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneLogic>(p).WeaponIdle();
                    }
                } },
            }},
            {-3032316929344730802L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {5280221465218823238L, (p, pr) => {
                    // DroneMovementLogic and SpringDroneMovementLogic list the same four method
                    // keys in a different order. Order inside a dictionary initializer has no
                    // effect on lookup, so the two maps answer the same keys.
                    var param = (GameDroneDroneMovementLogic_Void_MovePatrol_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MovePatrol();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneMovementLogic>(p).MovePatrol();
                    }
                } },
                {-1724614633672395354L, (p, pr) => {
                    // MoveFollow shares key -1724614633672395354 with the SpringDroneMovementLogic
                    // entry, but it casts to the DroneMovementLogic parameter class.
                    var param = (GameDroneDroneMovementLogic_Void_MoveFollow_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MoveFollow();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneMovementLogic>(p).MoveFollow();
                    }
                } },
                {5807919875042956527L, (p, pr) => {
                    // MoveCommunicator takes no graph input; the parameter object only decides
                    // where the receiver comes from.
                    var param = (GameDroneDroneMovementLogic_Void_MoveCommunicator_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MoveCommunicator();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneMovementLogic>(p).MoveCommunicator();
                    }
                } },
                {-730892011682127814L, (p, pr) => {
                    // GoTo is called with no argument from the graph, so this entry cannot pass a
                    // destination.
                    var param = (GameDroneDroneMovementLogic_Void_GoTo_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).GoTo();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneMovementLogic>(p).GoTo();
                    }
                } },
            }},
            {-1361274043269631166L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {2454142813092966045L, (p, pr) => {
                    // Four rotate entries. SpringDroneRotateLogic has these four keys plus
                    // RotateWithMovement, so that fifth key throws on lookup under this outer key.
                    var param = (GameDroneDroneRotateLogic_Void_RotateWithPlayer_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).RotateWithPlayer();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneRotateLogic>(p).RotateWithPlayer();
                    }
                } },
                {-1079293997565699759L, (p, pr) => {
                    // FaceToPlayer and the FaceToTarget entry below are separate keys; a graph
                    // switches facing by choosing a different MethodData, not by passing a target.
                    var param = (GameDroneDroneRotateLogic_Void_FaceToPlayer_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToPlayer();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneRotateLogic>(p).FaceToPlayer();
                    }
                } },
                {7489441637528792170L, (p, pr) => {
                    // FaceToTarget passes no target from the graph, so the target used is whatever
                    // the receiver already holds.
                    var param = (GameDroneDroneRotateLogic_Void_FaceToTarget_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToTarget();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneRotateLogic>(p).FaceToTarget();
                    }
                } },
                {4062079505692870399L, (p, pr) => {
                    // FaceToInteractionTarget shares key 4062079505692870399 with
                    // SpringDroneRotateLogic and ends this map.
                    var param = (GameDroneDroneRotateLogic_Void_FaceToInteractionTarget_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToInteractionTarget();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneRotateLogic>(p).FaceToInteractionTarget();
                    }
                } },
            }},
            {-6574075859467113571L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {7219977090985506356L, (p, pr) => {
                    // Outer key -6574075859467113571 selects DroneVfxLogic with five parameterless
                    // effect entries. Each entry calls exactly one method and never triggers
                    // another from this table.
                    var param = (GameDroneDroneVfxLogic_Void_PlayInteractionFeedback_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PlayInteractionFeedback();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneVfxLogic>(p).PlayInteractionFeedback();
                    }
                } },
                {-1361586166170360930L, (p, pr) => {
                    // PlayLaserBeam, StopLaserBeam and UpdateLaserBeam are three independent keys.
                    // Starting, refreshing and stopping the beam each need their own evaluation.
                    var param = (GameDroneDroneVfxLogic_Void_PlayLaserBeam_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PlayLaserBeam();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneVfxLogic>(p).PlayLaserBeam();
                    }
                } },
                {-9033100997817962297L, (p, pr) => {
                    // StopLaserBeam may be called whether or not PlayLaserBeam ran; this table
                    // does no state check before dispatch.
                    var param = (GameDroneDroneVfxLogic_Void_StopLaserBeam_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).StopLaserBeam();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneVfxLogic>(p).StopLaserBeam();
                    }
                } },
                {8971780092202474293L, (p, pr) => {
                    // UpdateLaserBeam runs once per evaluation, so keeping the beam current is
                    // tied to how often the graph evaluates this node.
                    var param = (GameDroneDroneVfxLogic_Void_UpdateLaserBeam_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdateLaserBeam();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneVfxLogic>(p).UpdateLaserBeam();
                    }
                } },
                {-5760865249497377795L, (p, pr) => {
                    // PlayInteractableVfx closes the DroneVfxLogic map.
                    var param = (GameDroneDroneVfxLogic_Void_PlayInteractableVfx_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PlayInteractableVfx();
                    }
                    else {
                        NTarget.Get<Game.Drone.DroneVfxLogic>(p).PlayInteractableVfx();
                    }
                } },
            }},
            {5669268271052865297L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {2457861707850243367L, (p, pr) => {
                    // Shoot here shares key 2457861707850243367 with ShockwaveActiveSkill and
                    // MinigunDroneLogic. The outer key 5669268271052865297 is what sends the call
                    // to SpringDroneCombatLogic.
                    var param = (GameDroneSpringDroneCombatLogic_Void_Shoot_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Shoot();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneCombatLogic>(p).Shoot();
                    }
                } },
                {-6041387006867614832L, (p, pr) => {
                    // SpringDroneCombatLogic has only Shoot and WeaponIdle. It has no WeaponAttack
                    // entry, unlike DroneLogic.
                    var param = (GameDroneSpringDroneCombatLogic_Void_WeaponIdle_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).WeaponIdle();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneCombatLogic>(p).WeaponIdle();
                    }
                } },
            }},
            {401475542775454244L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-1724614633672395354L, (p, pr) => {
                    // SpringDroneMovementLogic lists MoveFollow first, but the same four keys as
                    // DroneMovementLogic.
                    var param = (GameDroneSpringDroneMovementLogic_Void_MoveFollow_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MoveFollow();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneMovementLogic>(p).MoveFollow();
                    }
                } },
                {5280221465218823238L, (p, pr) => {
                    // MovePatrol's key 5280221465218823238 is shared with DroneMovementLogic; the
                    // parameter class here is the Spring one.
                    var param = (GameDroneSpringDroneMovementLogic_Void_MovePatrol_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MovePatrol();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneMovementLogic>(p).MovePatrol();
                    }
                } },
                {5807919875042956527L, (p, pr) => {
                    // MoveCommunicator takes no input and is resolved as
                    // Game.Drone.SpringDroneMovementLogic on the type path.
                    var param = (GameDroneSpringDroneMovementLogic_Void_MoveCommunicator_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).MoveCommunicator();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneMovementLogic>(p).MoveCommunicator();
                    }
                } },
                {-730892011682127814L, (p, pr) => {
                    // GoTo, like its DroneMovementLogic counterpart, passes nothing from the
                    // graph.
                    var param = (GameDroneSpringDroneMovementLogic_Void_GoTo_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).GoTo();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneMovementLogic>(p).GoTo();
                    }
                } },
            }},
            {5981038696463660382L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {2454142813092966045L, (p, pr) => {
                    // SpringDroneRotateLogic has five entries: the four DroneRotateLogic keys plus
                    // RotateWithMovement.
                    var param = (GameDroneSpringDroneRotateLogic_Void_RotateWithPlayer_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).RotateWithPlayer();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneRotateLogic>(p).RotateWithPlayer();
                    }
                } },
                {-1079293997565699759L, (p, pr) => {
                    // Same FaceToPlayer key as DroneRotateLogic, with a separate cast and type
                    // lookup.
                    var param = (GameDroneSpringDroneRotateLogic_Void_FaceToPlayer_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToPlayer();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneRotateLogic>(p).FaceToPlayer();
                    }
                } },
                {7489441637528792170L, (p, pr) => {
                    // FaceToTarget takes no input here either.
                    var param = (GameDroneSpringDroneRotateLogic_Void_FaceToTarget_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToTarget();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneRotateLogic>(p).FaceToTarget();
                    }
                } },
                {6755098053340157164L, (p, pr) => {
                    // RotateWithMovement's key 6755098053340157164 appears only under this outer
                    // key.
                    var param = (GameDroneSpringDroneRotateLogic_Void_RotateWithMovement_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).RotateWithMovement();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneRotateLogic>(p).RotateWithMovement();
                    }
                } },
                {4062079505692870399L, (p, pr) => {
                    // FaceToInteractionTarget ends the Spring rotate map.
                    var param = (GameDroneSpringDroneRotateLogic_Void_FaceToInteractionTarget_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FaceToInteractionTarget();
                    }
                    else {
                        NTarget.Get<Game.Drone.SpringDroneRotateLogic>(p).FaceToInteractionTarget();
                    }
                } },
            }},
            {1889649680456601298L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-7059659851247660131L, (p, pr) => {
                    // Outer key 1889649680456601298 selects GrenadeBulletActiveSkill with eight
                    // entries. StickyGrenadeActiveSkill uses the same eight keys for the same
                    // method names, but each set casts to its own parameter classes and looks up
                    // its own type.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_InstantiateModel_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).InstantiateModel();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).InstantiateModel();
                    }
                } },
                {-3696403668283107891L, (p, pr) => {
                    // ReleaseModel is a separate key from InstantiateModel. This table keeps no
                    // link between creating and releasing the model.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ReleaseModel_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReleaseModel();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).ReleaseModel();
                    }
                } },
                {-4259713409417022791L, (p, pr) => {
                    // ReduceEnergy takes no amount from the graph, so any amount is decided inside
                    // the skill.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ReduceEnergy_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReduceEnergy();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).ReduceEnergy();
                    }
                } },
                {-6370817923114463040L, (p, pr) => {
                    // ResetCooldown shares key -6370817923114463040 with StickyGrenadeActiveSkill
                    // only.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ResetCooldown_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ResetCooldown();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).ResetCooldown();
                    }
                } },
                {8197459571861889127L, (p, pr) => {
                    // Aim and look-at are set through paired true and false methods rather than
                    // one method with a bool. Each state change is therefore its own key, and a
                    // graph toggling aim needs both SetAimTrue and SetAimFalse entries available.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetAimTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).SetAimTrue();
                    }
                } },
                {134047079628697891L, (p, pr) => {
                    // SetAimFalse's key 134047079628697891 recurs under CombatDashActiveSkill,
                    // StickyGrenadeActiveSkill and PistolWeapon.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetAimFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).SetAimFalse();
                    }
                } },
                {-6303478366828470568L, (p, pr) => {
                    // SetLookAtTrue's key -6303478366828470568 is the most widely shared in the
                    // table, listed under five types.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetLookAtTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).SetLookAtTrue();
                    }
                } },
                {3323594521054900470L, (p, pr) => {
                    // SetLookAtFalse ends the GrenadeBulletActiveSkill map.
                    var param = (GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetLookAtFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).SetLookAtFalse();
                    }
                } },
            }},
            {-5189442260576610934L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {440819850121398812L, (p, pr) => {
                    // Outer key -5189442260576610934 selects BandaidStashPassiveSkill. Its four
                    // keys, starting with DropBandaid, appear under no other type in this table.
                    var param = (GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_DropBandaid_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).DropBandaid();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill>(p).DropBandaid();
                    }
                } },
                {-1400977148453636584L, (p, pr) => {
                    // OnPowerRollBegin is called only when a graph selects this key. This table
                    // has no link from RollLogic's PowerRollVfxBegin to it.
                    var param = (GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_OnPowerRollBegin_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).OnPowerRollBegin();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill>(p).OnPowerRollBegin();
                    }
                } },
                {3369091292230486888L, (p, pr) => {
                    // OnPowerRollEnd is a separate key and parameter class from OnPowerRollBegin.
                    var param = (GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_OnPowerRollEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).OnPowerRollEnd();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill>(p).OnPowerRollEnd();
                    }
                } },
                {1438640653691730190L, (p, pr) => {
                    // SkillEnded ends this map and, like the others here, passes nothing from the
                    // graph.
                    var param = (GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_SkillEnded_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SkillEnded();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill>(p).SkillEnded();
                    }
                } },
            }},
            {-8625544368020855378L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {7448548455230338373L, (p, pr) => {
                    // CombatDashActiveSkill lists SetAimFalse and SetLookAtTrue but not SetAimTrue
                    // or SetLookAtFalse. A lookup of either missing key under this outer key
                    // throws.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_ReverseDash_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReverseDash();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).ReverseDash();
                    }
                } },
                {504406442503199310L, (p, pr) => {
                    // Dash, ReverseDash and DashWithMovement are three separate keys. The dash
                    // variant is chosen by MethodData, not by an argument.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_Dash_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Dash();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).Dash();
                    }
                } },
                {-6484729607992187532L, (p, pr) => {
                    // DashWithMovement takes no direction input; the parameter object only picks
                    // the receiver.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_DashWithMovement_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).DashWithMovement();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).DashWithMovement();
                    }
                } },
                {5462229425315312481L, (p, pr) => {
                    // Explode and Heal below are single calls with no graph arguments.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_Explode_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Explode();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).Explode();
                    }
                } },
                {-3518277198740167530L, (p, pr) => {
                    // Heal passes no amount from the graph.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_Heal_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Heal();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).Heal();
                    }
                } },
                {216494386452523823L, (p, pr) => {
                    // SetStartPosition takes no position argument, so whatever position it records
                    // comes from the receiver itself.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetStartPosition_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetStartPosition();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).SetStartPosition();
                    }
                } },
                {134047079628697891L, (p, pr) => {
                    // Same SetAimFalse key as the grenade skills, resolved here as
                    // CombatDashActiveSkill.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetAimFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).SetAimFalse();
                    }
                } },
                {-6303478366828470568L, (p, pr) => {
                    // SetLookAtTrue ends the CombatDashActiveSkill map.
                    var param = (GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetLookAtTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).SetLookAtTrue();
                    }
                } },
            }},
            {-4053052800657588350L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {8197459571861889127L, (p, pr) => {
                    // ShockwaveActiveSkill has three entries, with SetAimTrue and SetLookAtTrue
                    // but neither false variant.
                    var param = (GameCombatScriptsSkillsShockwaveActiveSkill_Void_SetAimTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.ShockwaveActiveSkill>(p).SetAimTrue();
                    }
                } },
                {-6303478366828470568L, (p, pr) => {
                    // The look-at key is shared with the other skills; the cast ties it to the
                    // Shockwave parameter class.
                    var param = (GameCombatScriptsSkillsShockwaveActiveSkill_Void_SetLookAtTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.ShockwaveActiveSkill>(p).SetLookAtTrue();
                    }
                } },
                {2457861707850243367L, (p, pr) => {
                    // Shoot shares its key with SpringDroneCombatLogic and MinigunDroneLogic; the
                    // outer key routes this one to the skill.
                    var param = (GameCombatScriptsSkillsShockwaveActiveSkill_Void_Shoot_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Shoot();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.ShockwaveActiveSkill>(p).Shoot();
                    }
                } },
            }},
            {-5994107648472723629L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-7059659851247660131L, (p, pr) => {
                    // StickyGrenadeActiveSkill mirrors the GrenadeBulletActiveSkill keys one for
                    // one, so a node can be moved between the two skills by changing only TypeData
                    // and Params.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_InstantiateModel_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).InstantiateModel();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).InstantiateModel();
                    }
                } },
                {-3696403668283107891L, (p, pr) => {
                    // ReleaseModel pairs with InstantiateModel only by naming; the table does not
                    // enforce their order.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ReleaseModel_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReleaseModel();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).ReleaseModel();
                    }
                } },
                {-4259713409417022791L, (p, pr) => {
                    // ReduceEnergy, ResetCooldown and the four aim and look-at setters below all
                    // take no graph input.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ReduceEnergy_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReduceEnergy();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).ReduceEnergy();
                    }
                } },
                {-6370817923114463040L, (p, pr) => {
                    // The type path asks NTarget.Get for a StickyGrenadeActiveSkill, not for the
                    // grenade bullet skill with the same key.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ResetCooldown_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ResetCooldown();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).ResetCooldown();
                    }
                } },
                {8197459571861889127L, (p, pr) => {
                    // SetAimTrue shares key 8197459571861889127 with three other types.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetAimTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).SetAimTrue();
                    }
                } },
                {134047079628697891L, (p, pr) => {
                    // SetAimFalse here casts to the Sticky parameter class.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetAimFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).SetAimFalse();
                    }
                } },
                {-6303478366828470568L, (p, pr) => {
                    // SetLookAtTrue as above, for the sticky grenade.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetLookAtTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).SetLookAtTrue();
                    }
                } },
                {3323594521054900470L, (p, pr) => {
                    // SetLookAtFalse ends the Sticky map; its key is shared only with
                    // GrenadeBulletActiveSkill and PistolWeapon.
                    var param = (GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetLookAtFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).SetLookAtFalse();
                    }
                } },
            }},
            {-5016249148545625301L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {3086407203361463853L, (p, pr) => {
                    // Outer key -5016249148545625301 selects MinigunDroneLogic in the AttackDrone
                    // namespace. UpdateState's key is unique to it, while Shoot and WeaponIdle
                    // reuse keys seen under the drone combat types.
                    var param = (GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_UpdateState_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).UpdateState();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic>(p).UpdateState();
                    }
                } },
                {2457861707850243367L, (p, pr) => {
                    // Shoot on the minigun drone uses the same key as the spring drone and
                    // shockwave skill.
                    var param = (GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_Shoot_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Shoot();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic>(p).Shoot();
                    }
                } },
                {-6041387006867614832L, (p, pr) => {
                    // WeaponIdle is the third type under key -6041387006867614832.
                    var param = (GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_WeaponIdle_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).WeaponIdle();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic>(p).WeaponIdle();
                    }
                } },
            }},
            {6680959865443268376L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-6721411239329249755L, (p, pr) => {
                    // This map has a single entry, so any MethodData other than ResetAction's key
                    // throws under this outer key. The receiver type is the class Shooter inside
                    // the Shooter namespace.
                    var param = (GameCombatScriptsWeapons_NewWeaponsShooterShooter_Void_ResetAction_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ResetAction();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter>(p).ResetAction();
                    }
                } },
            }},
            {4760207238185124464L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {7918077041542404424L, (p, pr) => {
                    // PistolWeapon has the largest inner map, with twenty-four entries. Three of
                    // them, SetWeaponState, SetModelActive and the reload pair, are listed among
                    // calls that otherwise take no graph input.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ResetCapacity_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ResetCapacity();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ResetCapacity();
                    }
                } },
                {-8101978862461917305L, (p, pr) => {
                    // SetWeaponState reads the weaponState input on every call and passes it as
                    // the only argument, evaluated after the receiver on the PropertyInstance
                    // path.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetWeaponState_GameCombatScriptsWeapons_NewWeaponsWeaponState) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetWeaponState(param.weaponState.GetValue(p));
                    }
                    else {
                        // On the type path, NTarget.Get runs first and weaponState is read after
                        // it.
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetWeaponState(param.weaponState.GetValue(p));
                    }
                } },
                {8007852335313284258L, (p, pr) => {
                    // Has the same active input name as SetDodgeDamageAffect, but it lives on a
                    // different parameter class, so the two are never interchangeable.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetModelActive_Boolean) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetModelActive(param.active.GetValue(p));
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetModelActive(param.active.GetValue(p));
                    }
                } },
                {-7085920117688018082L, (p, pr) => {
                    // HeatHandleStart and HeatHandleEnd are separate keys; this table does not
                    // track whether a start is open.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_HeatHandleStart_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).HeatHandleStart();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).HeatHandleStart();
                    }
                } },
                {2914084868387452641L, (p, pr) => {
                    // HeatHandleEnd takes no input.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_HeatHandleEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).HeatHandleEnd();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).HeatHandleEnd();
                    }
                } },
                {-2682408961081354618L, (p, pr) => {
                    // ForcedPrimaryAction and ForcedSecondaryAction are distinct keys with
                    // distinct parameter classes.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ForcedPrimaryAction_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ForcedPrimaryAction();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ForcedPrimaryAction();
                    }
                } },
                {-1517083863628311540L, (p, pr) => {
                    // ForcedSecondaryAction passes nothing from the graph.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ForcedSecondaryAction_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ForcedSecondaryAction();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ForcedSecondaryAction();
                    }
                } },
                {972253397332535520L, (p, pr) => {
                    // InitSkill is called whenever this key is evaluated; the table does not limit
                    // it to one call.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_InitSkill_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).InitSkill();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).InitSkill();
                    }
                } },
                {6226452158360549881L, (p, pr) => {
                    // GunDownCooldownReset's key appears only under PistolWeapon.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_GunDownCooldownReset_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).GunDownCooldownReset();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).GunDownCooldownReset();
                    }
                } },
                {5462272872244383788L, (p, pr) => {
                    // PrimaryReset and SecondaryReset below reset each action separately by key.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_PrimaryReset_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).PrimaryReset();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).PrimaryReset();
                    }
                } },
                {-7652154411960891279L, (p, pr) => {
                    // SecondaryReset takes no input.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SecondaryReset_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SecondaryReset();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SecondaryReset();
                    }
                } },
                {-3748954535240892471L, (p, pr) => {
                    // The five Set...MoveFactor entries and ResetMoveFactor pass no value, so the
                    // factor applied is decided inside PistolWeapon, not by the graph.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetPrimaryMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetPrimaryMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetPrimaryMoveFactor();
                    }
                } },
                {6627530993632828723L, (p, pr) => {
                    // SetSecondaryMoveFactor has the same shape as the primary setter.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetSecondaryMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetSecondaryMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetSecondaryMoveFactor();
                    }
                } },
                {4811694063294860777L, (p, pr) => {
                    // SetGeneralMoveFactor is a separate key.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetGeneralMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetGeneralMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetGeneralMoveFactor();
                    }
                } },
                {-3578413030290466900L, (p, pr) => {
                    // SetReloadMoveFactor does not start a reload; ReloadStart is its own key
                    // further down.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetReloadMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetReloadMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetReloadMoveFactor();
                    }
                } },
                {-6891771545929184945L, (p, pr) => {
                    // SetAimMoveFactor is separate from SetAimTrue; setting aim state and aim move
                    // factor are two calls.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetAimMoveFactor();
                    }
                } },
                {1752505737564592287L, (p, pr) => {
                    // ResetMoveFactor has its own key; no setter above calls it.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ResetMoveFactor_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ResetMoveFactor();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ResetMoveFactor();
                    }
                } },
                {8197459571861889127L, (p, pr) => {
                    // SetAimTrue's shared key resolves here to PistolWeapon.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetAimTrue();
                    }
                } },
                {134047079628697891L, (p, pr) => {
                    // SetAimFalse for the pistol.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetAimFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetAimFalse();
                    }
                } },
                {-6303478366828470568L, (p, pr) => {
                    // SetLookAtTrue for the pistol.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetLookAtTrue_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtTrue();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetLookAtTrue();
                    }
                } },
                {3323594521054900470L, (p, pr) => {
                    // SetLookAtFalse for the pistol.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetLookAtFalse_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetLookAtFalse();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetLookAtFalse();
                    }
                } },
                {2573833402462863866L, (p, pr) => {
                    // ReloadStart and the ReloadEnd entry below are independent keys; nothing here
                    // checks that a reload is in progress before ending it.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ReloadStart_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReloadStart();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ReloadStart();
                    }
                } },
                {5576816047678810837L, (p, pr) => {
                    // ReloadEnd takes no input.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ReloadEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).ReloadEnd();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).ReloadEnd();
                    }
                } },
                {3373177069153462476L, (p, pr) => {
                    // SetReloadDuration passes no duration, so the value used comes from the
                    // receiver. This is the last PistolWeapon entry.
                    var param = (GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetReloadDuration_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetReloadDuration();
                    }
                    else {
                        NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).SetReloadDuration();
                    }
                } },
            }},
            {-7639326871741361592L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3526034311898789149L, (p, pr) => {
                    // TestAbs and four TestAbsImpl types each map the same TestMethod key
                    // -3526034311898789149. With UsePropertyInstance off, the outer key alone
                    // decides which type NTarget.Get is asked for.
                    var param = (EngineNGraphRuntimeNodesBaseTestAbs_Void_TestMethod_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestMethod();
                    }
                    else {
                        // Looks up the type TestAbs itself, not any of the Impl types listed after
                        // it.
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbs>(p).TestMethod();
                    }
                } },
            }},
            {6560576019519501115L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3526034311898789149L, (p, pr) => {
                    // The TestAbsImplA entry asks NTarget.Get for TestAbsImplA.
                    var param = (EngineNGraphRuntimeNodesBaseTestAbsImplA_Void_TestMethod_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestMethod();
                    }
                    else {
                        // A node set to TestAbs's outer key never reaches this lookup, even with
                        // the same method key.
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplA>(p).TestMethod();
                    }
                } },
            }},
            {-3440195032150234468L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3526034311898789149L, (p, pr) => {
                    // Same TestMethod key under TestAbsImplB.
                    var param = (EngineNGraphRuntimeNodesBaseTestAbsImplB_Void_TestMethod_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestMethod();
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplB>(p).TestMethod();
                    }
                } },
            }},
            {-5790068792902900185L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3526034311898789149L, (p, pr) => {
                    // Same TestMethod key under TestAbsImplC.
                    var param = (EngineNGraphRuntimeNodesBaseTestAbsImplC_Void_TestMethod_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestMethod();
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplC>(p).TestMethod();
                    }
                } },
            }},
            {3108942892277680626L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3526034311898789149L, (p, pr) => {
                    // Same TestMethod key under TestAbsImplD, the last of the five.
                    var param = (EngineNGraphRuntimeNodesBaseTestAbsImplD_Void_TestMethod_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestMethod();
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplD>(p).TestMethod();
                    }
                } },
            }},
            {7073498378079309126L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3067178792588432149L, (p, pr) => {
                    // A static call needs no receiver, so UsePropertyInstance and NTarget are
                    // never consulted. Inputs a and b are evaluated left to right and passed in
                    // that order.
                    var param = (EngineNGraphRuntimeNodesBaseTestStruct1_Void_STestClassMethodF_Int32_Int32) pr;
                    // Its key -3067178792588432149 is also TestClass's static
                    // STestClassMethodF(int, int); the outer key picks which class's static runs.
                    Engine.NGraph.Runtime.Nodes.Base.TestStruct1.STestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                } },
                {8780469747363515736L, (p, pr) => {
                    // The instance TestClassMethodF(int, int) on TestStruct1 shares key
                    // 8780469747363515736 with TestClass.
                    var param = (EngineNGraphRuntimeNodesBaseTestStruct1_Void_TestClassMethodF_Int32_Int32) pr;
                    if (param.UsePropertyInstance) {
                        // The receiver from PropertyInstance is evaluated before a, then b.
                        param.PropertyInstance.GetValue(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                    }
                    else {
                        // On the type path, NTarget.Get is evaluated before a and b.
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                    }
                } },
            }},
            {-6214576252810481538L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-7453501194656935315L, (p, pr) => {
                    // TestClass holds several TestClassMethodF and STestClassMethodF overloads.
                    // Each overload has its own inner key and parameter class, so the overload is
                    // fixed when MethodData is chosen and the compiler binds each call here to the
                    // matching signature.
                    var param = (EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestClassMethodF();
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodF();
                    }
                } },
                {5659897168782174902L, (p, pr) => {
                    // Three inputs a, b and c are read in order. With PropertyInstance on, the
                    // receiver is read before all three.
                    var param = (EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Single_SystemString_Single) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p), param.c.GetValue(p));
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p), param.c.GetValue(p));
                    }
                } },
                {5625284560910361156L, (p, pr) => {
                    // The four-argument overload adds d after c. It has a key different from the
                    // three-argument version, though the names of the first three inputs match.
                    var param = (EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Single_SystemString_Single_Single) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p), param.c.GetValue(p), param.d.GetValue(p));
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p), param.c.GetValue(p), param.d.GetValue(p));
                    }
                } },
                {8780469747363515736L, (p, pr) => {
                    // The (int, int) instance overload, with the key shared with TestStruct1.
                    var param = (EngineNGraphRuntimeNodesBaseTestClass_Void_TestClassMethodF_Int32_Int32) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                    }
                    else {
                        NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                    }
                } },
                {-3067178792588432149L, (p, pr) => {
                    // The static (int, int) overload, with no receiver choice.
                    var param = (EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_Int32_Int32) pr;
                    Engine.NGraph.Runtime.Nodes.Base.TestClass.STestClassMethodF(param.a.GetValue(p), param.b.GetValue(p));
                } },
                {-4481655071701191411L, (p, pr) => {
                    // Casts inline instead of into a local. The enum overload is picked at compile
                    // time from the type of a's value, which keeps it apart from the TestBEnum
                    // entry below with its own key.
                    Engine.NGraph.Runtime.Nodes.Base.TestClass.STestClassMethodF(((EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_EngineNGraphRuntimeNodesBaseTestEnum) pr).a.GetValue(p));
                } },
                {-4380048933086169267L, (p, pr) => {
                    // The TestBEnum overload, called statically like the entry above.
                    Engine.NGraph.Runtime.Nodes.Base.TestClass.STestClassMethodF(((EngineNGraphRuntimeNodesBaseTestClass_Void_STestClassMethodF_EngineNGraphRuntimeNodesBaseTestBEnum) pr).a.GetValue(p));
                } },
            }},
            {1206300520311871769L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-3841726789514324240L, (p, pr) => {
                    // All three GuardianAISkillAgent entries read the skillKey input and pass it
                    // as the only argument. InterruptSkill, FailSkill and StartSkillMovement are
                    // separate keys even though their parameter lists match.
                    var param = (OblelinGameAIGuardianAISkillAgent_Void_InterruptSkill_OblelinGameAIGuardianSkillEnum) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).InterruptSkill(param.skillKey.GetValue(p));
                    }
                    else {
                        // On the type path, NTarget.Get runs before skillKey is read.
                        NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).InterruptSkill(param.skillKey.GetValue(p));
                    }
                } },
                {-1543186110160856699L, (p, pr) => {
                    // FailSkill is a separate key from InterruptSkill; which one a graph issues
                    // decides the call, not the skillKey value.
                    var param = (OblelinGameAIGuardianAISkillAgent_Void_FailSkill_OblelinGameAIGuardianSkillEnum) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).FailSkill(param.skillKey.GetValue(p));
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).FailSkill(param.skillKey.GetValue(p));
                    }
                } },
                {4023226369948206973L, (p, pr) => {
                    // StartSkillMovement passes the same kind of skillKey input.
                    var param = (OblelinGameAIGuardianAISkillAgent_Void_StartSkillMovement_OblelinGameAIGuardianSkillEnum) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).StartSkillMovement(param.skillKey.GetValue(p));
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).StartSkillMovement(param.skillKey.GetValue(p));
                    }
                } },
            }},
            {2117622922595517382L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-463930386956621489L, (p, pr) => {
                    // GuardianAnomalyLogic has two parameterless entries. SetHatredTarget passes
                    // no target from the graph.
                    var param = (OblelinGameAIGuardianAnomalyLogic_Void_SetHatredTarget_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).SetHatredTarget();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).SetHatredTarget();
                    }
                } },
                {8782579965067874233L, (p, pr) => {
                    // StartDefaultMovement takes no input and ends this map.
                    var param = (OblelinGameAIGuardianAnomalyLogic_Void_StartDefaultMovement_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).StartDefaultMovement();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).StartDefaultMovement();
                    }
                } },
            }},
            {-1969854084452708759L, new Dictionary<long, Action<NProcessor, Parameters>>(){
                {-5708737284708232040L, (p, pr) => {
                    // Start, Update, Interrupt and OnEnd on CircularRingGoalAIMovementAgent run
                    // only when a node selects their keys. This table imposes no order, so any
                    // sequence such as Start before Update is the graph's to keep.
                    var param = (OblelinGameAICircularRingGoalAIMovementAgent_Void_Start_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Start();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.CircularRingGoalAIMovementAgent>(p).Start();
                    }
                } },
                {-757237646015911747L, (p, pr) => {
                    // Update runs once per evaluation of the node.
                    var param = (OblelinGameAICircularRingGoalAIMovementAgent_Void_Update_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Update();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.CircularRingGoalAIMovementAgent>(p).Update();
                    }
                } },
                {-517463106819945068L, (p, pr) => {
                    // Interrupt is a separate key from OnEnd; calling one does not call the other
                    // from here.
                    var param = (OblelinGameAICircularRingGoalAIMovementAgent_Void_Interrupt_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).Interrupt();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.CircularRingGoalAIMovementAgent>(p).Interrupt();
                    }
                } },
                {-3956180692434561495L, (p, pr) => {
                    // OnEnd is the last entry of the last inner map. A new type needs a new outer
                    // pair after this one with an outer key not used above.
                    var param = (OblelinGameAICircularRingGoalAIMovementAgent_Void_OnEnd_) pr;
                    if (param.UsePropertyInstance) {
                        param.PropertyInstance.GetValue(p).OnEnd();
                    }
                    else {
                        NTarget.Get<Oblelin.Game.AI.CircularRingGoalAIMovementAgent>(p).OnEnd();
                    }
                } },
            }},
        };
    }
}

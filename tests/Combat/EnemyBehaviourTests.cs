using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Engine.Events;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class EnemyBehaviourTests
    {
        /// <summary>
        /// A new game's start zone with its player, the tutorial skipped; the shipped creature made
        /// from its entity config as an enemy spawner makes it, spawned by the zone's spawn system; its
        /// behaviour tree (the shipped one) ticked by the player loop, its attacks counted by the
        /// combat manager.
        /// </summary>
        [Fact]
        public void EnemiesTreesFindThePlayerAndTakeTurnsToSwingAtIt()
        {
            using var game = new PlayedGame(newGame: false);
            PlayedGame.NewGame();
            PlayedGame.SkipTheTutorial();
            // The combat manager the creatures' trees report to, which the mission's scene carries.
            var combat = new GameObject("Combat").AddComponent<CombatManager>();
            game.Add(combat.gameObject);
            GameObject playerObject = GameData.Instance.Player;
            var spawned = new List<(Entity, GameObject)>();
            EventBus.AddListener<(Entity, GameObject)>(SpawnSystemEvents.ENTITY_SPAWNED, spawned.Add);

            // Two enemies behind the player; the tree lets one attack at a time.
            var config = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2401, 0));
            foreach (float distance in new[] { 3f, 4f })
            {
                Entity enemy = config.CreateEntity(AICharacterClass.Beach);
                ECS.Add(enemy, new Translation { Value = playerObject.transform.position - new Vector3(0, 0, distance) });
                ECS.Add(enemy, new Rotation { Value = Quaternion.identity });
            }
            PlayedGame.RunUntil(() => spawned.Count == 2);
            var creatures = spawned.ConvertAll(s => s.Item2.GetComponent<CreatureCharacterLogic>());
            // Both walk up to the player; the first there swings.
            PlayedGame.RunUntil(() => creatures.Exists(c => c.Animator.GetBool(AnimationParams.PRIMARY_ATTACK_HASH)));
            TestGame.RunFrames(60);

            Assert.All(creatures, c => Assert.Same(playerObject.transform, c.BehaviorManager.BehaviorTree.GetVariable(BehaviorTreeManager.SHARED_TARGET_NAME).GetValue()));
            Assert.Equal(1, combat.GetCurrentActionCount(CreatureActionType.GetMask("Attack")));
            CreatureCharacterLogic attacker = Assert.Single(creatures, c => c.Animator.GetBool(AnimationParams.PRIMARY_ATTACK_HASH));

            // The first swing's animation ends: the action is free and the other enemy takes it.
            attacker.Animator.ResetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);
            attacker.Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, true);
            attacker.Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, true);
            TestGame.RunFrames(3);
            Assert.Equal(1, combat.GetCurrentActionCount(CreatureActionType.GetMask("Attack")));
            Assert.NotSame(attacker, Assert.Single(creatures, c => c.Animator.GetBool(AnimationParams.PRIMARY_ATTACK_HASH)));
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }
    }
}

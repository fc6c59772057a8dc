using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Tests.Framework;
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
        /// The start zone with its player; the shipped creature made from its entity config as an
        /// enemy spawner makes it, spawned by the zone's spawn system; its behaviour tree (the
        /// shipped one) ticked by the player loop, its attacks counted by the combat manager.
        /// </summary>
        [Fact]
        public void EnemiesTreesFindThePlayerAndTakeTurnsToSwingAtIt()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            var combat = new GameObject("Combat").AddComponent<CombatManager>();
            scope.Undo(() => Object.Destroy(combat.gameObject));
            Entity player = FrameworkScope.Player();
            // A zone manager of its own, with the loading stages the game registers.
            Action destroyZones = () => SingletonReflection.GetDestroyMethod(typeof(ZoneManager)).Invoke(null, null);
            destroyZones();
            scope.Undo(destroyZones);
            FrameworkScope.Pump(FrameworkScope.WithStages(ZoneManager.Instance).LoadZone(ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone)));
            // The zone's scene goes with it, as the next game's load of the zone needs.
            scope.Undo(() => FrameworkScope.Pump(ZoneManager.Instance.UnloadZone()));
            GameObject playerObject = ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(player).Instance;
            List<(Entity, GameObject)> spawned = scope.Record(SpawnSystemEvents.ENTITY_SPAWNED);

            // Two enemies behind the player, facing it; the tree lets one attack at a time.
            var config = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2401, 0));
            foreach (float distance in new[] { 3f, 4f })
            {
                Entity enemy = config.CreateEntity(AICharacterClass.Beach);
                ECS.Add(enemy, new Translation { Value = playerObject.transform.position - new Vector3(0, 0, distance) });
                ECS.Add(enemy, new Rotation { Value = Quaternion.identity });
            }
            FrameworkScope.RunUntil(() => spawned.Count == 2);
            TestGame.RunFrames(5);

            var creatures = spawned.ConvertAll(s => s.Item2.GetComponent<CreatureCharacterLogic>());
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

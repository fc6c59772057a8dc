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
        /// shipped one) ticked by the player loop.
        /// </summary>
        [Fact]
        public void AnEnemysTreeFindsThePlayerCountsItsAttackAndSwingsItsWeapon()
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
            GameObject playerObject = ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(player).Instance;
            List<(Entity, GameObject)> spawned = scope.Record(SpawnSystemEvents.ENTITY_SPAWNED);

            var config = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2401, 0));
            Entity enemy = config.CreateEntity(AICharacterClass.Beach);
            ECS.Add(enemy, new Translation { Value = playerObject.transform.position - new Vector3(0, 0, 3) });
            ECS.Add(enemy, new Rotation { Value = Quaternion.identity });
            FrameworkScope.RunUntil(() => spawned.Count == 1);
            TestGame.RunFrames(5);

            var creature = spawned[0].Item2.GetComponent<CreatureCharacterLogic>();
            Assert.Same(playerObject.transform, creature.BehaviorManager.BehaviorTree.GetVariable(BehaviorTreeManager.SHARED_TARGET_NAME).GetValue());
            Assert.Equal(1, combat.GetCurrentActionCount(CreatureActionType.GetMask("Attack")));
            Assert.True(creature.Animator.GetBool(AnimationParams.PRIMARY_ATTACK_HASH));
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }
    }
}

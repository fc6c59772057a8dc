using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class EnemyBehaviourTests
    {
        /// <summary>
        /// A new game's dungeon mission, started from the world map: the hall's two creatures, spawned
        /// by its spawner, their behaviour trees (the shipped one) ticked by the player loop, walk up
        /// to the player; the scene's combat manager counts their attacks, so one swings at a time.
        /// </summary>
        [Fact]
        public void EnemiesTreesFindThePlayerAndTakeTurnsToSwingAtIt()
        {
            using var game = new PlayedGame();
            FightTests.Mission(out _, PointOfInterestType.Dungeon);
            CombatManager combat = CombatManager.Instance;
            PlayedGame.RunUntil(() => combat.Characters.OfType<CreatureCharacterLogic>().Count() == 2);
            var creatures = combat.Characters.OfType<CreatureCharacterLogic>().ToList();
            Assert.Equal(2, creatures.Count);
            // Both walk up to the player; the first there swings, the other waits its turn.
            PlayedGame.RunUntil(() => creatures.Exists(Swings));
            TestGame.RunFrames(10);

            Assert.All(creatures, c => Assert.Same(GameData.Instance.Player.transform, c.BehaviorManager.BehaviorTree.GetVariable(BehaviorTreeManager.SHARED_TARGET_NAME).GetValue()));
            Assert.Equal(1, combat.GetCurrentActionCount(CreatureActionType.GetMask("Attack")));
            CreatureCharacterLogic attacker = Assert.Single(creatures, Swings);

            // The first swing's animation ends: the action is free and the other enemy takes it.
            PlayedGame.RunUntil(() => creatures.Exists(c => c != attacker && Swings(c)));
            Assert.Equal(1, combat.GetCurrentActionCount(CreatureActionType.GetMask("Attack")));
            Assert.False(Swings(attacker));
            Assert.DoesNotContain("Exception:", TestGame.Log);
            FightTests.LeaveMission();
        }

        /// <summary>
        /// An Idle task that raises its agent's avoidance priority raises it on each run and puts it
        /// back at each end, as its tree wakes it once and runs it again and again.
        /// </summary>
        [Fact]
        public void AnIdleRunAgainRaisesTheAgentsPriorityAgain()
        {
            TestGame.Start();
            var body = new GameObject("Idler");
            body.SetActive(false);
            body.AddComponent<Animator>();
            var agent = body.AddComponent<NavMeshAgent>();
            var movement = TestGame.Set(body.AddComponent<NavMeshMovementLogic>(), "m_agent", agent);
            body.SetActive(true);
            agent.avoidancePriority = 50;
            var idle = TestGame.Set(new Idle(), "m_updateAgentPriority", true);
            TestGame.Set(idle, "m_sharedAIMovementLogic", (SharedAIMovementLogic)movement);

            idle.OnAwake();
            var priorities = new List<int>();
            for (int run = 0; run < 2; run++)
            {
                idle.OnStart();
                priorities.Add(agent.avoidancePriority);
                idle.OnEnd();
                priorities.Add(agent.avoidancePriority);
            }

            Assert.Equal(new[] { 5, 50, 5, 50 }, priorities);
            PlayedGame.AssertCleanLog();
            Object.Destroy(body);
        }

        /// <summary>
        /// A creature whose animator plays its swing (its controller leaves Idle on the attack trigger).
        /// </summary>
        private static bool Swings(CreatureCharacterLogic creature) => !creature.Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
    }
}

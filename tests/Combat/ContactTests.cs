using System.Collections.Generic;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Drone;
using Game.Combat.Scripts.Skills.Base;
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
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// A new game's player and the shipped creature: the one the mission's wave spawns, in the
    /// mission started from the world map, or in the start zone, its tutorial skipped, the creatures
    /// spawned beside the player as the zone's spawn system makes them; what touches goes through the
    /// physics and navigation stand-ins.
    /// </summary>
    public class ContactTests : System.IDisposable
    {
        private readonly PlayedGame m_game = new PlayedGame(newGame: false);
        private readonly List<(Entity, GameObject)> m_spawned = new List<(Entity, GameObject)>();
        private Entity m_playerEntity;
        private GameObject m_player;

        public ContactTests() => PlayedGame.NewGame();

        /// <summary>
        /// The start zone's time let run.
        /// </summary>
        private void InTheStartZone()
        {
            PlayedGame.SkipTheTutorial();
            m_playerEntity = GameData.Instance.PlayerEntity;
            m_player = GameData.Instance.Player;
            EventBus.AddListener<(Entity, GameObject)>(SpawnSystemEvents.ENTITY_SPAWNED, m_spawned.Add);
        }

        public void Dispose()
        {
            // The shots still in flight go too.
            foreach (Bullet bullet in Object.FindObjectsOfType<Bullet>())
            {
                Object.Destroy(bullet.gameObject);
            }
            m_game.Dispose();
        }

        /// <summary>
        /// The shipped creature, spawned at the offset from the player.
        /// </summary>
        private CreatureCharacterLogic Spawn(Vector3 offset)
        {
            int count = m_spawned.Count;
            Entity enemy = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2401, 0)).CreateEntity(AICharacterClass.Beach);
            ECS.Add(enemy, new Translation { Value = m_player.transform.position + offset });
            ECS.Add(enemy, new Rotation { Value = Quaternion.identity });
            PlayedGame.RunUntil(() => m_spawned.Count > count);
            return m_spawned[count].Item2.GetComponent<CreatureCharacterLogic>();
        }

        /// <summary>
        /// The mission's creature comes at the new game's player, turns to face it and swings: the
        /// swing's damage frame comes from its animator's controller, the claws' overlap finds the
        /// player's character controller and its damage lands; the swing over, it swings again.
        /// </summary>
        [Fact]
        public void TheMissionsCreatureComesAtThePlayerAndItsClawsDamageItAgainAndAgain()
        {
            CreatureCharacterLogic creature = WaveCreature();
            var player = m_player.GetComponent<PlayerDamageable>();
            float health = player.Health;
            float distance = Vector3.Distance(creature.transform.position, m_player.transform.position);
            PlayedGame.RunUntil(() => player.Health < health);
            // From its spawn point it walked up to the player.
            Assert.True(distance > 2f, distance.ToString());
            Assert.InRange(Vector3.Distance(creature.transform.position, m_player.transform.position), 0.5f, 1f);

            health = player.Health;
            PlayedGame.RunUntil(() => player.Health < health);
            Assert.DoesNotContain("Exception:", TestGame.Log);
            FightTests.LeaveMission();
        }

        /// <summary>
        /// The player's minigun drone shoots the creature that threatens the player: its bullets
        /// hit that creature and not the one standing beside their line.
        /// </summary>
        [Fact]
        public void TheDronesBulletsHitTheCreatureInTheirLineAndMissTheOneOutsideIt()
        {
            InTheStartZone();
            CreatureCharacterLogic target = Spawn(new Vector3(0, 0, 8));
            CreatureCharacterLogic aside = Spawn(new Vector3(3, 0, 4));
            // Both stand where they were spawned, their trees (which go for the player) stopped
            // once started, as the combat manager stops them.
            TestGame.RunFrames();
            target.DisableAI();
            aside.DisableAI();
            float health = target.Damageable.Health;
            // The minigun drone skill in the player's passive slot, which entering combat loads.
            ECS.GetDynamicBuffer<PassiveSkillBufferData>(m_playerEntity).Add(new PassiveSkillBufferData { ConfigID = ConfigId.Create(2403, 0) });
            var drones = new List<SpringDroneLogic>(Object.FindObjectsOfType<SpringDroneLogic>());
            GameStateManager.Instance.SwitchState(GameState.Combat);
            target.ThreatManager.AddAggroRangeThreat(m_player.GetComponent<PlayerDamageable>(), false);
            TestGame.RunFrames(120);

            SpringDroneLogic drone = Assert.Single(Object.FindObjectsOfType<SpringDroneLogic>(), d => !drones.Contains(d));
            Assert.True(target.Damageable.Health < health, $"{target.Damageable.Health} of {health}");
            Assert.Equal(health, aside.Damageable.Health);
            // Out of combat the skill takes its drone back.
            GameStateManager.Instance.SwitchState(GameState.Normal);
            TestGame.RunFrames();
            Assert.True(drone == null);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// The agent of the mission's creature, given a destination as the game's movement tasks give
        /// it, walks there at its speed: its path reads as running on the way and as reached at the end.
        /// </summary>
        [Fact]
        public void TheCreaturesAgentWalksToItsDestination()
        {
            CreatureCharacterLogic creature = WaveCreature();
            UnityEngine.AI.NavMeshAgent agent = creature.MovementLogic.Agent;
            // Its tree (which would go for the player) stopped as the combat manager stops it.
            creature.DisableAI();
            Vector3 destination = creature.transform.position + new Vector3(6, 0, 0);
            creature.MovementLogic.FollowNavmesh = true;
            Assert.True(agent.SetDestinationOrClosest(destination, 0.5f));
            TestGame.RunFrames(10);

            Assert.True(agent.hasPath && !agent.pathPending && agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete);
            Assert.InRange(agent.remainingDistance, 0.1f, 6f - 9 * agent.speed / 60f);
            PlayedGame.RunUntil(() => agent.remainingDistance <= agent.stoppingDistance);
            Assert.True(Vector3.Distance(destination, creature.transform.position) <= agent.stoppingDistance + 0.01f, creature.transform.position.ToString());
            Assert.DoesNotContain("Exception:", TestGame.Log);
            FightTests.LeaveMission();
        }

        /// <summary>
        /// The creature the mission's wave spawns, the mission started from the world map of a new game.
        /// </summary>
        private CreatureCharacterLogic WaveCreature()
        {
            PlayedGame.LeaveTheStartZone();
            m_player = FightTests.Mission(out _).gameObject;
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
            return (CreatureCharacterLogic)Assert.Single(CombatManager.Instance.Characters);
        }
    }
}

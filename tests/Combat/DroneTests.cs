using System;
using Game.Character.Scripts;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Drone;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Game.General.Scripts.Player;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.AI;
using Oblelin.Tests.Framework;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Combat
{
    public class DroneTests : IDisposable
    {
        public DroneTests()
        {
            TestGame.Start();
        }

        public void Dispose()
        {
            Combat.Clear();
        }

        /// <summary>
        /// The player's drone made and started as the player's drone component makes and starts it,
        /// from the shipped player config: its movement, rotation and combat run from its graph each
        /// frame; an enemy that takes the player as a threat becomes the drone's target.
        /// </summary>
        [Fact]
        public void ThePlayersDroneFollowsItsOwnerAndTurnsOnAThreateningEnemy()
        {
            PlayerConfig config = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig;
            var prefab = TestGame.Await(Addressables.LoadAssetAsync<GameObject>("Player/Player").Task);
            GameObject player = Combat.Made(Object.Instantiate(prefab, new Vector3(3, 0, 3), Quaternion.identity));
            var damageable = player.GetComponent<PlayerDamageable>();
            var threats = player.AddComponent<ThreatSource>();
            var collisions = player.AddComponent<DronesResolveCollisionLogic>();
            GameObject character = Combat.Made(new GameObject("PlayerCharacter"));
            character.SetActive(false);
            DroneLogic drone = Combat.Made(Object.Instantiate(config.DroneConfig.Prefab));
            drone.DroneConfig = config.DroneConfig;
            collisions.Add(drone.MovementLogic);
            drone.FollowTarget = player.transform;
            drone.ThreatSource = threats;
            drone.PlayerSettingsConfig = config.SettingsConfig;
            character.AddComponent<PlayerInputLogic>();
            drone.Owner = character.AddComponent<PlayerCharacterLogic>();
            drone.Init();

            TestGame.RunFrames();
            Assert.True(Vector3.Distance(drone.transform.position, player.transform.position) < 3, drone.transform.position.ToString());
            player.transform.position += new Vector3(4, 0, 0);
            TestGame.RunFrames(120);
            Assert.True(Vector3.Distance(drone.transform.position, player.transform.position + new Vector3(1, 2, 0)) < 0.5f, drone.transform.position.ToString());
            Assert.Equal(DroneState.Normal, drone.DroneState);

            Creature enemy = Creature.Spawn(setup: c => c.gameObject.AddComponent<ThreatManager>());
            enemy.ThreatManager.AddAggroRangeThreat(damageable, false);
            TestGame.RunFrames(60);

            Assert.Equal(DroneState.Combat, drone.DroneState);
            Assert.True(drone.GetTarget(out Vector3 target) && target == enemy.transform.position);
            Vector3 toEnemy = enemy.transform.position - drone.transform.position;
            Assert.True(Vector3.Angle(drone.transform.forward, new Vector3(toEnemy.x, 0, toEnemy.z)) < 10);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// The minigun drone skill of a started character (the creature helper's; job 10 makes the
        /// player's), readied as a character's skill logic readies it, with the collision pass and
        /// threat source a player character registers: entering combat sends out its drone, which
        /// follows the character and shoots the enemy that threatens it.
        /// </summary>
        [Fact]
        public void TheMinigunDroneSkillSendsOutItsDroneInCombatToShootAThreateningEnemy()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            Creature owner = Creature.Spawn();
            owner.transform.position = new Vector3(3, 0, 3);
            Map<int, DronesResolveCollisionLogic>.Add(owner.GetHashCode(), owner.gameObject.AddComponent<DronesResolveCollisionLogic>());
            Map<int, ThreatSource>.Add(owner.GetHashCode(), owner.gameObject.AddComponent<ThreatSource>());
            scope.Undo(() => Map<int, DronesResolveCollisionLogic>.Remove(owner.GetHashCode()));
            scope.Undo(() => Map<int, ThreatSource>.Remove(owner.GetHashCode()));
            BaseSkill skill = ObjectDatabase.Instance.GetObject<MinigunDronePassiveSkillConfig>(ConfigId.Create(2403, 0)).Create();
            skill.Owner = new MapNullable<BaseCharacterLogic>(owner);
            skill.Init();
            scope.Undo(skill.Destroy);

            GameStateManager.Instance.SwitchState(GameState.Combat);
            TestGame.RunFrames(60);
            SpringDroneLogic drone = Assert.Single(Object.FindObjectsOfType<SpringDroneLogic>());
            Assert.True(Vector3.Distance(drone.transform.position, owner.transform.position + new Vector3(1, 2, 0)) < 0.5f, drone.transform.position.ToString());

            Creature enemy = Creature.Spawn(setup: c => c.gameObject.AddComponent<ThreatManager>());
            enemy.ThreatManager.AddAggroRangeThreat(owner.Damageable, false);
            TestGame.RunFrames(60);

            Assert.Equal(DroneState.Combat, drone.DroneState);
            Vector3 toEnemy = enemy.transform.position - drone.transform.position;
            toEnemy.y = 0;
            Bullet[] bullets = Object.FindObjectsOfType<Bullet>();
            Assert.NotEmpty(bullets);
            foreach (Bullet bullet in bullets)
            {
                Assert.True(Vector3.Angle(Combat.Made(bullet.gameObject).transform.forward, toEnemy) < 10);
            }
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }
    }
}

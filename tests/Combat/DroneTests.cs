using System;
using Game.Character.Scripts;
using Game.Combat.Scripts.Base;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Drone;
using Game.General.Scripts.Player;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Oblelin.Game.Input;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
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
            // The shots still in flight go too.
            foreach (Bullet bullet in Object.FindObjectsOfType<Bullet>())
            {
                Combat.Made(bullet.gameObject);
            }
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
            GameObject player = Combat.Made(new GameObject("Player"));
            player.transform.position = new Vector3(3, 0, 3);
            player.AddComponent<CharacterController>();
            var damageable = player.AddComponent<PlayerDamageable>();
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
        /// The minigun drone skill, readied by the passive skill logic of a started character:
        /// entering combat sends out its drone, which follows the character and shoots the enemy
        /// that threatens it.
        /// </summary>
        [Fact]
        public void TheMinigunDroneSkillSendsOutItsDroneInCombatToShootAThreateningEnemy()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            Creature owner = Owner(scope);
            Skills<BasePassiveSkillLogic>(owner).Add(0, ObjectDatabase.Instance.GetObject<MinigunDronePassiveSkillConfig>(ConfigId.Create(2403, 0)));

            GameStateManager.Instance.SwitchState(GameState.Combat);
            TestGame.RunFrames(60);
            SpringDroneLogic drone = Assert.Single(Object.FindObjectsOfType<SpringDroneLogic>());
            Assert.True(Vector3.Distance(drone.transform.position, owner.transform.position + new Vector3(1, 2, 0)) < 0.5f, drone.transform.position.ToString());

            ShootsAtAThreateningEnemy(owner, drone);
        }

        /// <summary>
        /// The orderly drone skill, readied by the passive skill logic of a started character: for
        /// the combat only, it adds its regeneration bonus to the character and sends out its drone.
        /// </summary>
        [Fact]
        public void TheOrderlyDroneSkillAddsItsRegenerationAndItsDroneForTheCombatOnly()
        {
            using var scope = new FrameworkScope();
            scope.UI();
            Creature owner = Owner(scope);
            Skills<BasePassiveSkillLogic>(owner).Add(0, ObjectDatabase.Instance.GetObject<OrderlyDronePassiveSkillConfig>(ConfigId.Create(2405, 0)));
            float regeneration = owner.InitialCombatStats[StatKey.HPRegBonus];

            GameStateManager.Instance.SwitchState(GameState.Combat);
            TestGame.RunFrames();
            Assert.True(owner.InitialCombatStats[StatKey.HPRegBonus] > regeneration);
            Assert.True(Assert.Single(Object.FindObjectsOfType<SpringDroneLogic>()).IsActive);

            GameStateManager.Instance.SwitchState(GameState.Normal);
            TestGame.RunFrames();
            Assert.Equal(regeneration, owner.InitialCombatStats[StatKey.HPRegBonus]);
            Assert.Empty(Object.FindObjectsOfType<SpringDroneLogic>());
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// The wingmen skill, the first active skill of the shipped skill logic, cast with the first
        /// skill key in a new game's mission: its drone waits hidden at its port until then, flies in
        /// and shoots the wave's creature, which threatens the player, and when its time is up flies
        /// back to the port and hides.
        /// </summary>
        [Fact]
        public void TheSkillKeyCastsTheWingmenWhoseDroneShootsAndFliesBackToItsPortWhenItsTimeIsUp()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = FightTests.Mission(out _);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0 && player.WeaponLogic.ActiveWeapon is PistolWeapon);
            WingmenSpringDroneLogic drone = Assert.Single(Object.FindObjectsOfType<WingmenSpringDroneLogic>(true));
            Assert.False(drone.gameObject.activeSelf);

            TripTests.Press(InputManager.Combat.Skill1);
            PlayedGame.RunUntil(() => drone.DroneState == DroneState.Combat);
            PlayedGame.RunUntil(() => Object.FindObjectsOfType<Bullet>().Length > 0);
            Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());

            TestGame.RunFrames(180);
            Assert.False(drone.IsActive || drone.gameObject.activeSelf);
            Vector3 port = player.transform.position + player.transform.rotation * new Vector3(-2, 2, 0);
            Assert.True(Vector3.Distance(drone.transform.position, port + new Vector3(1, 2, 0)) < 0.5f, drone.transform.position + " " + port);
            PlayedGame.AssertCleanLog();
            FightTests.LeaveMission();
        }

        /// <summary>
        /// A started character (the creature helper's; job 10 makes the player's) with the collision
        /// pass and threat source a player character registers for its drones.
        /// </summary>
        private static Creature Owner(FrameworkScope scope)
        {
            Creature owner = Creature.Spawn();
            owner.transform.position = new Vector3(3, 0, 3);
            Map<int, DronesResolveCollisionLogic>.Add(owner.GetHashCode(), owner.gameObject.AddComponent<DronesResolveCollisionLogic>());
            Map<int, ThreatSource>.Add(owner.GetHashCode(), owner.gameObject.AddComponent<ThreatSource>());
            scope.Undo(() => Map<int, DronesResolveCollisionLogic>.Remove(owner.GetHashCode()));
            scope.Undo(() => Map<int, ThreatSource>.Remove(owner.GetHashCode()));
            return owner;
        }

        private static T Skills<T>(Creature owner) where T : BaseTargetingLogic
        {
            T skills = owner.gameObject.AddComponent<T>();
            skills.Owner = owner;
            return skills;
        }

        /// <summary>
        /// An enemy takes the owner as a threat: the drone goes to combat and its shots fly at it.
        /// </summary>
        private static void ShootsAtAThreateningEnemy(Creature owner, BaseSpringDroneLogic drone)
        {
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
                Assert.True(Vector3.Angle(bullet.transform.forward, toEnemy) < 10);
            }
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Game.General.Scripts.Player;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Engine;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Drone;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Interactions;
using Oblelin.Game.Loot;
using Oblelin.Game.UI.WorldMap;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Economy;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The player's fight in the shipped mission of a new game, through the player's own keys.
    /// </summary>
    public class FightTests
    {
        /// <summary>
        /// A new game equips the player's default weapon; in the mission the attack key fires it (a
        /// bullet flies from it and its magazine holds one less); held, the pistol's shots fly at the
        /// creature of the mission's wave, in front of the player's landing, until it dies; the kill
        /// gives the pistol's mastery its worth and the creature drops its loot.
        /// </summary>
        [Fact]
        public void TheAttackKeysShotsKillTheMissionsCreatureForThePistolsMasteryAndItsLoot()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = Mission(out _);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0 && player.WeaponLogic.ActiveWeapon is PistolWeapon);
            BaseDamageable enemy = Assert.Single(CombatManager.Instance.Characters).Damageable;
            LootLogic[] lying = Object.FindObjectsOfType<LootLogic>();
            var pistol = (ICapacity)player.WeaponLogic.ActiveWeapon;
            int capacity = pistol.Capacity;

            InputManager.Combat.PrimaryAttack.SetValue(1f);
            TestGame.RunFrames();
            Assert.NotEmpty(Object.FindObjectsOfType<BulletV2Model>());
            Assert.Equal(capacity - 1, pistol.Capacity);
            FireAt(() => enemy.transform, () => enemy.IsDead);

            Assert.True(enemy.IsDead);
            // The creature's level data makes a level 1 creature worth MasteryA * 1^MasteryB = 100.
            Assert.Equal(100, ECS.GetObject<WeaponMastery>(GameData.Instance.PlayerEntity).GetPoints(WeaponType.PISTOL));
            // It drops its loot table's two wood.
            TestGame.RunFrames(30);
            LootLogic loot = Assert.Single(Object.FindObjectsOfType<LootLogic>().Except(lying));
            Assert.Equal(new ItemQuantity(Wood, 2), TestGame.Get(loot, "m_itemQuantity"));
            PlayedGame.AssertCleanLog();
            LeaveResult();
            LeaveMission();
        }

        /// <summary>
        /// In the mission of a new game, the player steps ahead and aside, past the wave's spawn point,
        /// so its creature comes at it from behind its side; the mouse on the creature (the camera above the player, as the game's
        /// camera follows it) and the attack key held, the pistol's graph raises look-at and aim: the
        /// player turns to the creature and its shots hit it.
        /// </summary>
        [Fact]
        public void ThePlayerFiringTurnsToTheMouseAndHitsTheCreatureBesideIt()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = Mission(out _);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0 && player.WeaponLogic.ActiveWeapon is PistolWeapon);
            BaseCharacterLogic creature = Assert.Single(CombatManager.Instance.Characters);
            InteractionTests.Walk(player.GetComponent<CharacterController>(), (player.transform.forward + player.transform.right).normalized, 6f);
            float Angle() => Vector3.Angle(player.transform.forward, Vector3.ProjectOnPlane(creature.transform.position - player.transform.position, Vector3.up));
            PlayedGame.RunUntil(() => Vector3.Distance(creature.transform.position, player.transform.position) < 3f);
            Assert.True(Angle() > 90f, Angle().ToString());
            float health = creature.Damageable.Health;

            FireAt(() => creature.transform, () => creature.Damageable.Health < health);

            Assert.True(Angle() < 10f, Angle().ToString());
            PlayedGame.AssertCleanLog();
            LeaveMission();
        }

        /// <summary>
        /// A new game's world map draws the dungeon's point from its region's pool at the region's
        /// position; its start loads the dungeon, whose mission activates its rooms' spawners; the
        /// player walks up to the hall's chest and opens it with the interact key, to the loot table's
        /// wood and the region's; with the skill key's wingmen out, the attack key kills the hall's
        /// creatures and the guardian, which wins the mission.
        /// </summary>
        [Fact]
        public void ANewGameWinsTheDungeonMissionOfTheWorldMapWithThePlayersWeapon()
        {
            using var game = new PlayedGame();
            Mission(out MissionConfig mission, PointOfInterestType.Dungeon);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config.Type == PointOfInterestType.Dungeon, out PointOfInterestData poi));
            Assert.Equal(new Vector2(120, 40), poi.Position);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count == 3);
            // The hall's spawners placed its two creatures and the guardian; the chest spawners a
            // chest in the hall and one in the vault off its side path.
            Assert.Equal(3, CombatManager.Instance.Characters.Count);
            Assert.Equal(new[] { new Vector3(0, 0, 24), new Vector3(30, 0, 20) }, Object.FindObjectsOfType<LootboxLogic>().Select(c => c.transform.position).OrderBy(p => p.x));

            // The player walks up to the hall's chest and opens it with the interact key: it throws
            // its table's wood and its region's, which fly to the player's drone.
            var collected = new List<ItemQuantity>();
            EventBus.AddListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, collected.Add);
            LootboxLogic chest = Object.FindObjectsOfType<LootboxLogic>().First(c => c.transform.position == new Vector3(0, 0, 24));
            HarvestTests.Interact(chest.GetComponentInChildren<InteractableObject>());
            PlayedGame.RunUntil(() => collected.Count == 2);
            Assert.Equal(new[] { new ItemQuantity(Wood, 2), new ItemQuantity(Wood, 2) }, collected);

            TripTests.Press(InputManager.Combat.Skill1);
            Win();
            // The mission state records the win, the three kills and the skill the player cast.
            MissionData won = GameData.Instance.MissionState.GetMissionData(mission);
            Assert.Equal((MissionStatus.Complete, 3, true), (won.MissionStatus, won.EnemyKilled, won.UsedAbility));
            PlayedGame.AssertCleanLog();
            LeaveResult();
            LeaveMission();
        }

        /// <summary>
        /// The character screen's skill tree, opened from the HUD's overview button, shows the
        /// player's tree; holding its root's button learns the minigun drone, which goes out with the
        /// player in the mission.
        /// </summary>
        [Fact]
        public void TheCharacterScreensTreeLearnsTheMinigunDroneWhichGoesOutInTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            ((OblelinButton)TestGame.Get(hud.GetComponentInChildren<MenuButtonGroup>(), "m_overviewButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewEntranceUI && !ui.IsBusy);
            ui.GetComponentInChildren<OverviewMenuUI>().Select(OverviewMenuUI.Category.Character);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewMainUI && !ui.IsBusy);
            var tabs = (SelectionList<OverviewMainUI.TabIndex>)TestGame.Get(ui.CurrentScreen, "m_tabSelection");
            tabs.Select(OverviewMainUI.TabIndex.SkillTree);
            TestGame.RunFrames();
            SkillTreeItemButton minigun = ui.CurrentScreen.GetComponentsInChildren<SkillTreeItemButton>().First(b => b.Data.SkillNode.SkillConfig is MinigunDronePassiveSkillConfig);

            ((OblelinHoldButton)TestGame.Get(minigun, "m_oblelinHoldButton")).OnActivated.Invoke();

            Assert.True(SkillTreeHandler.IsLearned(GameData.Instance.PlayerEntity, minigun.Data.SkillNode));
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            SpringDroneLogic[] flying = Object.FindObjectsOfType<SpringDroneLogic>();
            Mission(out _);
            PlayedGame.RunUntil(() => Object.FindObjectsOfType<SpringDroneLogic>().Except(flying).Any());
            Assert.Single(Object.FindObjectsOfType<SpringDroneLogic>().Except(flying));
            // The character preview logs that the player has no customization: PlayedGame's new game
            // skips the creation screen's customization, as HudTests' overview does.
            Assert.DoesNotContain("Exception:", TestGame.Log);
            LeaveMission();
        }

        /// <summary>
        /// A dash with no shadow effect (no dash ships; a rule), given the player of a new game's
        /// mission as its skill logic gives it: its aimed dash, as its graph runs it, starts its
        /// cooldown, so it cannot be cast again at once.
        /// </summary>
        [Fact]
        public void ADashWithNoShadowEffectStartsItsCooldown()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = Mission(out _);
            PlayedGame.RunUntil(() => player.WeaponLogic.ActiveWeapon is PistolWeapon);
            var config = ScriptableObject.CreateInstance<CombatDashActiveSkillConfig>();
            TestGame.Set(config, "m_cooldown", 5f);
            var dash = (CombatDashActiveSkill)config.Create();
            dash.Owner = new MapNullable<BaseCharacterLogic>(player);
            dash.EnergyLogic = player.EnergyLogic;
            dash.TargetLogic = player.GetComponent<TargetLogic>();

            dash.SetStartPosition();
            dash.Dash();

            Assert.False(dash.CanExecute());
            PlayedGame.AssertCleanLog();
            LeaveMission();
        }

        /// <summary>
        /// The won mission's result screen, once shown, hidden before the test's game goes, so it
        /// lets go of the any key input (the next test's key would leave it).
        /// </summary>
        private static void LeaveResult()
        {
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is MissionResultUI && !UIManager.Instance.IsBusy);
            FrameworkScope.Pump(UIManager.Instance.PopScreen());
        }

        /// <summary>
        /// The attack key held, the mouse kept on the target (the camera above the player, as the
        /// game's camera follows it), until done: as a player fires at what it aims at.
        /// </summary>
        internal static void FireAt(System.Func<Transform> target, System.Func<bool> done)
        {
            Camera camera = Camera.main;
            Transform player = GameData.Instance.Player.transform;
            InputManager.Combat.PrimaryAttack.SetValue(1f);
            PlayedGame.RunUntil(() =>
            {
                camera.transform.SetPositionAndRotation(player.position + Vector3.up * 20f, Quaternion.Euler(90f, 0f, 0f));
                if (target() is Transform aimed)
                {
                    Mouse.current.position.SetValue((Vector2)camera.WorldToScreenPoint(aimed.position));
                }
                return done();
            });
            InputManager.Combat.PrimaryAttack.SetValue(0f);
        }

        /// <summary>
        /// The attack key held, the mouse on the nearest creature, until the mission's creatures are
        /// dead, which wins it; runs until its result shows.
        /// </summary>
        internal static void Win()
        {
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
            var enemies = CombatManager.Instance.Characters.Select(c => c.Damageable).ToList();
            Transform player = GameData.Instance.Player.transform;
            FireAt(() => enemies.Where(e => !e.IsDead).OrderBy(e => Vector3.Distance(e.transform.position, player.position)).FirstOrDefault()?.transform, () => enemies.All(e => e.IsDead));
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is MissionResultUI && !UIManager.Instance.IsBusy);
        }

        /// <summary>
        /// The mission's zone unloaded, so its scene's managers don't outlive the test's game.
        /// </summary>
        internal static void LeaveMission() => PlayedGame.Finish(ZoneManager.Instance.UnloadZone());

        private static ItemConfig Wood => ObjectDatabase.Instance.GetObject<ItemConfig>(new ConfigId { m_high = 1701015406, m_low = 1 });

        /// <summary>
        /// The player clicks the world map's marker of the point; runs until its panel shows it.
        /// </summary>
        internal static void ClickMarker(WorldMapUI screen, PointOfInterestData poi)
        {
            TestGame.Click(screen.GetComponentInChildren<ContinentHUDView>()[poi], "Button");
            var panel = (PointOfInterestInfoLogic)TestGame.Get(screen, "m_pointOfInterestInfoLogic");
            PlayedGame.RunUntil(() => TestGame.Get(panel, "m_data") == poi);
            Assert.Same(poi, TestGame.Get(panel, "m_data"));
        }

        /// <summary>
        /// The world map opened from the HUD's key, its point of the type (the shipped mission unless
        /// given) clicked and its panel's Start pressed, as the player starts a mission; runs until
        /// the mission's zone has loaded with the player's character in it.
        /// </summary>
        internal static PlayerCharacterLogic Mission(out MissionConfig mission, PointOfInterestType type = PointOfInterestType.Mission)
        {
            var loaded = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, loaded.Add);
            var started = new List<MissionData>();
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, started.Add);
            mission = ((MissionPoIConfig)WorldMapPointTests.Start(type).Config).Mission;
            Zone zone = mission.Zone;
            // Run until the mission has begun, as the player does before playing it.
            PlayedGame.RunUntil(() => loaded.Contains(zone) && MissionLogic.Instance && CombatManager.Instance && started.Count > 0);
            Assert.Contains(zone, loaded);
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, started.Add);
            return GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
        }
    }
}

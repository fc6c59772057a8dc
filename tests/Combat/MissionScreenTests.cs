using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The death screen of the shipped mission a new game starts from its world map (its result and
    /// the end of the day: TripTests).
    /// </summary>
    public class MissionScreenTests
    {
        /// <summary>
        /// The player's death in the mission, with the cloning charges a redeploy costs, shows the
        /// death screen; its return to base fails the mission, whose result shows.
        /// </summary>
        [Fact]
        public void ThePlayersDeathShowsTheDeathScreenWhoseReturnFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            WorldMapConfig map = GameConfiguration.Instance.WorldMap;
            WorldMapData.Instance.UnlockContinent(map.Continents[0]);
            WorldMapData.Instance.UnlockZone(map.Continents[0].Zones[0]);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config is MissionPoIConfig, out PointOfInterestData poi));
            PlayerDamageable player = null;
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, () => player = MissionTests.Character(GameData.Instance.PlayerEntity));
            MissionConfig mission = ((MissionPoIConfig)poi.Config).Mission;
            PlayedGame.Finish(ZoneManager.Instance.LoadZone(mission.Zone, new ZoneLoadingParameters(new MissionZoneParameter { Config = mission, PoI = poi })));
            var cloning = ECS.GetExistingSystem<CloningFacilitySystem>();
            cloning.ChangeCloningCharges(GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn);
            int charges = cloning.GetCurrentCloningCharges();

            player.Damage(player.Health);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DeathScreenUI && !ui.IsBusy);
            ((OblelinButton)TestGame.Get(ui.CurrentScreen, "m_returnBaseButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.Equal(charges, cloning.GetCurrentCloningCharges());
            // Hidden before the scene goes, the result screen lets go of the any key input.
            FrameworkScope.Pump(ui.PopScreen());
        }
    }
}

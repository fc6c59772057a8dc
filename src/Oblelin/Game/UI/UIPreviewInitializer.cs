using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Achievements;
using Oblelin.Game.WorldMap;
using Oblelin.Game.TurnReport;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// A helper script to initialize game systems when previewing UI prefabs.
    /// Ideally placed next to roster in a prefab and disable when you're not using it.
    /// </summary>
    public class UIPreviewInitializer : MonoBehaviour
    {
        /// <summary>
        /// Fire and forget: Start does not wait, so the game systems may not be ready in the first
        /// frames.
        /// </summary>
        private void Start()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            Deinitialize();
        }

        /// <summary>
        /// The player entity is made before the world map and game data start.
        /// </summary>
        private async Task Initialize()
        {
            SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.CreateEntity();
            await Singleton<WorldMapData>.Instance.Init();
            Singleton<TurnReportManager>.Instance.Initialize();
            await Singleton<GameData>.Instance.Init();
            // Reading Instance creates the singleton so it exists before the screens show.
            _ = Singleton<PromotionManager>.Instance; // We need to fire this for the player to know about promotions.
            _ = Singleton<AchievementManager>.Instance;
        }

        /// <summary>
        /// Not awaited from OnDestroy. Its steps run in the same order as in Initialize.
        /// </summary>
        private async Task Deinitialize()
        {
            await Singleton<WorldMapData>.Instance.Deinit();
            Singleton<TurnReportManager>.Instance.Clear();
            await Singleton<GameData>.Instance.Deinit();
            Singleton<PromotionManager>.Instance.Clear();
            Singleton<AchievementManager>.Instance.Clear();
        }
    }
}

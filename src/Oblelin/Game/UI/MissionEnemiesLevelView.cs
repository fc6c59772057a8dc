/*
 * Shows the enemy level for a point of interest. A mission point whose mission overrides the
 * displayed level shows that fixed value. Any other point shows the player's level clamped to the
 * zone's player level range.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Level;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MissionEnemiesLevelView : ViewUI<Oblelin.Game.WorldMap.PointOfInterestData>
    {
        [SerializeField]
        private NumberTarget m_enemiesLevel = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            if (Data.Config is MissionPoIConfig pointOfInterestConfig)
            {
                if (pointOfInterestConfig.Mission.OverrideDisplayedEnemyLevel)
                {
                    m_enemiesLevel.Set(pointOfInterestConfig.Mission.DisplayedEnemyLevel);
                    return;
                }
                else
                {
                    SetLevelFromPlayer();
                    return;
                }
            }
            else
            {
                SetLevelFromPlayer();
                return;
            }
        }

        void SetLevelFromPlayer()
        {
            var minLevel = Data.Config.Zone.MinPlayerLevel;
            var maxLevel = Data.Config.Zone.MaxPlayerLevel;
            // Example: with a zone range of 5 to 10, player level 12 gives 10 and player level 3
            // gives 5.
            var clampedLevel = Mathf.Clamp(Oblelin.Engine.GeneralECS.Common.ECS.GetObject<BaseLevelData>(Singleton<GameData>.Instance.PlayerEntity).Level, minLevel, maxLevel);
            m_enemiesLevel.Set(clampedLevel);
        }
    }
}

/*
 * Shows a character's level and drives a float progression list from the level data plus both
 * mastery objects. The level number is set first; the progression is then computed and its
 * dispatch added to the animation process.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Level;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class LevelView : EntityViewUI
    {
        [SerializeField]
        private IntegerTextTarget m_levelText = null;
        [SerializeField]
        private FloatBehaviour.DispatchList m_progression = default;

        protected override bool IsValid(Unity.Entities.Entity data)
        {
            return base.IsValid(data) && data.HasObject<BaseLevelData>();
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            BaseLevelData baseLevelData = Data.GetObject<BaseLevelData>();
            
            m_levelText.Set(baseLevelData.Level, process, instant);

            // Stays at 0 unless the entity has both WeaponMastery and NonCombatMastery, so if
            // either one is missing, no progress is shown.
            float progression = 0;
            if (Data.HasObject<WeaponMastery>() && Data.HasObject<NonCombatMastery>())
            {
                progression = LevelHelper.GetLevelProgression(Data.GetObject<NonCombatMastery>(), Data.GetObject<WeaponMastery>(), baseLevelData);
            }

            process.Add(m_progression.Dispatch(progression, instant));
        }
    }
}

/*
 * Writes the total gear score that the crew expedition helper computes for the current entity into
 * a text target on each refresh. Only the base check that the entity exists applies.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using System.Threading;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CharacterTotalGearScoreView : EntityViewUI
    {
        [SerializeField] private TextTarget m_scoreText = default;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_scoreText.Set(CrewExpeditionMissionHelper.GetEmployeeCrewExpeditionTotalGearScore(Data));
        }
    }
}

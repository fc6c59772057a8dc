/*
 * Progress of one research as a fraction of its required points.
 */
using System;
using Oblelin.Engine.Database;
using Oblelin.Game.Research;
using Unity.Entities;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportResearchState
    {
        public Entity Research;
        public ResearchConfig Config;
        public float Progress;

        /// <summary>
        /// True once progress reaches 1, for example 120 points out of 120.
        /// </summary>
        public bool IsDone => Progress >= 1;
    }
}

/*
 * Serializable list of research states for the turn report.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportResearchData
    {
        public List<TurnReportResearchState> Researches;
    }
}

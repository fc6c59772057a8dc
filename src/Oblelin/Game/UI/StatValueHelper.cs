using System.Linq;
using Oblelin.Game.Character;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Chooses how a stat key's value should be formatted: a few keys are fixed explicitly, and the
    /// rest are classed as percentages when their enum name contains a listed term.
    /// </summary>
    public static class StatValueHelper
    {
        /// <summary>
        /// Matched as lowercase substrings of the enum name, so a key whose name contains "Chance"
        /// or "Resist" in any case counts as a percentage.
        /// </summary>
        private static readonly string[] PERCENT_FILTER_TERMS =
        {
            "multiplier",
            "resist",
            "chance",
            "piercing"
        };

        public static StatValueType GetStatValueType(StatKey statKey)
        {
            // The explicit checks run first and take precedence over the name matching below.
            if (statKey == StatKey.BasePlayerStamina)
            {
                return StatValueType.Integer;
            }

            if (statKey == StatKey.HPRegBonus || statKey == StatKey.HPRegBoostBonus)
            {
                return StatValueType.Percent;
            }

            // Relies on enum member names, so renaming a StatKey member can change how its value
            // is formatted.
            string lowerKey = statKey.ToString().ToLower();
            bool isPercent = PERCENT_FILTER_TERMS.Any(term => lowerKey.Contains(term));

            return isPercent ? StatValueType.Percent : StatValueType.Normal;
        }
    }
}

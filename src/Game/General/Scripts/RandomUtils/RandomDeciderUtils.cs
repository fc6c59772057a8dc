/*
 * Passes when a uniform roll in [0, 1] is at or below chance; a chance of 1 or more always passes.
 */
using System;
using Random = UnityEngine.Random;

namespace Game.General.Scripts.RandomUtils
{
    public static class RandomDeciderUtils
    {
    #region Public Functions

        public static bool PassWithChance( float chance )
        {
            return Random.value <= chance;
        }

    #endregion
    }
}

/*
 * Same roll as PassWithChance: true when a uniform [0, 1] value is at most chance.
 */
using UnityEngine;

namespace Game.General.Scripts.RandomUtils
{
    public static class RandomExecuteUtils
    {
        public static bool ShouldExecute( float chance )
        {
            return Random.value <= chance;
        }
    }
}

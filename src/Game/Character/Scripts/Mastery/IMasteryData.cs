/*
 * Reads mastery level and points for each enum mastery type; the second points overload takes an
 * explicit level instead of the stored one.
 */
using System;

namespace Game.Character.Scripts.Mastery
{
    public interface IMasteryData<TMasteryType> where TMasteryType : Enum
    {
        int GetLevel(TMasteryType masteryType);

        float GetPoints(TMasteryType masteryType);

        float GetPoints(TMasteryType masteryType, float level);
    }
}

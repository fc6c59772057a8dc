/*
 * Serializable archetype requirement with a flag for whether it is met.
 */
using System;

namespace Game.CrewExpedition
{
    [Serializable]
    public struct RequiredCharacterArchetypeData
    {
        public RequiredCharacterArchetype RequiredArchetypeData;
        public bool RequireMeet;
    }
}

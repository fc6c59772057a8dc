/*
 * Serializable requirement pairing a character attribute with a minimum level.
 */
using Oblelin.Game.Character;
using System;

namespace Game.CrewExpedition
{
    [Serializable]
    public struct RequiredCharacterArchetype
    {
        public CharacterAttribute CharacterArchetype;
        public int RequiredLevel;
    }
}

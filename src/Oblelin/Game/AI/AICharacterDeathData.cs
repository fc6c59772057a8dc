/*
 * Value type pairing a character's UniqueId with its AICharacterConfig; the constructor only
 * assigns both fields.
 */
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
	public struct AICharacterDeathData
	{
		public UniqueId ID;
		public AICharacterConfig CharacterConfig;
		public AICharacterDeathData( UniqueId id, AICharacterConfig characterConfig )
		{
			ID = id;
			CharacterConfig = characterConfig;
		}
	}
}

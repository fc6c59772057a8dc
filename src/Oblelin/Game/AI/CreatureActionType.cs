/*
 * Int-backed mask that names a creature action through the CreatureActionBitMaskConfig singleton.
 * Its implicit int conversions let CombatManager use it directly as a dictionary key and compare
 * it with 0.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Oblelin.Game.AI
{
	[Serializable]
	public class CreatureActionType : BitMask<CreatureActionBitMaskConfig>
	{
		public static CreatureActionType GetMask( string value ) => (CreatureActionType)ScriptableObjectSingleton<CreatureActionBitMaskConfig>.Get().GetValue( value );
		public static implicit operator int( CreatureActionType value ) => value.Value;
		public static implicit operator CreatureActionType( int value ) => new CreatureActionType { Value = value };
	}
}

/*
 * Int-backed bit mask whose named values come from the CollisionBitMaskConfig singleton asset.
 * GetMask looks up a name there, and the implicit conversions let the mask pass as a plain int.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Oblelin.Game.AI
{
	[Serializable]
	public class CollisionBitMask : BitMask<CollisionBitMaskConfig>
	{
		public static CollisionBitMask GetMask( string value ) => (CollisionBitMask)ScriptableObjectSingleton<CollisionBitMaskConfig>.Get().GetValue( value );
		public static implicit operator int( CollisionBitMask value ) => value.Value;
		public static implicit operator CollisionBitMask( int value ) => new CollisionBitMask { Value = value }; 
	}
}

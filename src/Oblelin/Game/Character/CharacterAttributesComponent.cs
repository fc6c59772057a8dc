/*
 * ECS component holding a character's six attribute values, laid out as consecutive floats so each
 * one can be addressed by its CharacterAttribute index. Get(attribute, level) passes the stored
 * value and a level to GlobalEquipmentConfig.GetAttributeValue. The operators compare and scale
 * all six values component-wise.
 */
using System.Runtime.InteropServices;
using Oblelin.Engine.GeneralECS.Common;
using Game.Combat.Scripts.Weapons_New;
using Unity.Entities;

namespace Oblelin.Game.Character
{
	/// <summary>
	/// The explicit offsets 0 to 20 place the floats back to back in Security, Engineering,
	/// Science, Medical, Piloting, Social order. Get and Set depend on this order matching enum
	/// values 0 to 5, and they do no bounds check on the index.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct CharacterAttributesComponent : IConfigComponentData, IComponentData
	{
		[FieldOffset(0)]
		public float Security;
		[FieldOffset(4)]
		public float Engineering;
		[FieldOffset(8)]
		public float Science;
		[FieldOffset(12)]
		public float Medical;
		[FieldOffset(16)]
		public float Piloting;
		[FieldOffset(20)]
		public float Social;

		public unsafe float Get(CharacterAttribute attribute)
		{
			fixed ( float* buffer = &Security ) return buffer[ (int)attribute ];
		}

		public float Get(CharacterAttribute attribute, int level)
		{
			return global::Game.Combat.Scripts.Equipment.GlobalEquipmentConfig.GetAttributeValue(Get(attribute), level);
		}

		public unsafe void Set(CharacterAttribute attribute, float value)
		{
			fixed ( float* buffer = &Security ) buffer[ (int)attribute ] = value;
		}

		/// <summary>
		/// True only when every attribute in a is at least b's, so for mixed values both a &gt;= b
		/// and a &lt;= b can be false.
		/// </summary>
		public static bool operator >=(CharacterAttributesComponent a, CharacterAttributesComponent b)
		{
			return a.Security >= b.Security &&
			       a.Engineering >= b.Engineering &&
			       a.Science >= b.Science &&
			       a.Medical >= b.Medical &&
			       a.Piloting >= b.Piloting &&
			       a.Social >= b.Social;
		}

		public static bool operator <=(CharacterAttributesComponent a, CharacterAttributesComponent b)
		{
			return a.Security <= b.Security &&
			       a.Engineering <= b.Engineering &&
			       a.Science <= b.Science &&
			       a.Medical <= b.Medical &&
			       a.Piloting <= b.Piloting &&
			       a.Social <= b.Social;
		}

		/// <summary>
		/// The struct is passed by value, so this scales a copy and the caller's instance is
		/// unchanged.
		/// </summary>
		public static CharacterAttributesComponent operator *(CharacterAttributesComponent a, float b)
		{
			a.Security *= b;
			a.Engineering *= b;
			a.Science *= b;
			a.Medical *= b;
			a.Piloting *= b;
			a.Social *= b;
			return a;
		}
	}
}

/*
 * BitMaskConfig asset for creature action values, creatable from the BitMasks asset menu.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "CreatureActionBitMaskConfig", menuName = "BitMasks/CreatureActionBitMaskConfig")]
	public class CreatureActionBitMaskConfig : BitMaskConfig
	{

	}
}

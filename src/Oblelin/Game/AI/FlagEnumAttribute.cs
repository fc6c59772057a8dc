/*
 * Empty subclass of Behavior Designer's ObjectDrawerAttribute; it declares no members or behavior.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI {

	public class FlagEnumAttribute : ObjectDrawerAttribute
	{
	}
}

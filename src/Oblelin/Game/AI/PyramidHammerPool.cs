/*
 * Declares a BehaviourPool specialization for PyramidHammerModel, used by the executor's Populate
 * and Get calls.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
	public class PyramidHammerPool : BehaviourPool<PyramidHammerModel, PyramidHammerPool>
	{

	}
}

/*
 * Pool type that AttractorExecutor names when taking AttractorModel instances from BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
	public class AttractorPool : BehaviourPool<AttractorModel, AttractorPool>
	{
	}
}

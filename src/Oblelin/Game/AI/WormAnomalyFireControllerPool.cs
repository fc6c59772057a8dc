using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
	/// <summary>
	/// A specialized object pool for managing instances of <see cref="WormAnomalyFireController"/>.
	/// Extends the base <see cref="BehaviourPool{TReleasable, TPool}"/> class to provide
	/// efficient allocation and reuse of WormAnomalyFireController components.
	/// </summary>
	public class WormAnomalyFireControllerPool : BehaviourPool<WormAnomalyFireController, WormAnomalyFireControllerPool>
	{
	}
}

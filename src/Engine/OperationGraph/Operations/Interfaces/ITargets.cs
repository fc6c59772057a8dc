/*
 * Target contract: SearchTargets reports a bool result, and LookAtTarget turns toward the target.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface ITargets
	{
		bool SearchTargets();
		
		void LookAtTarget();
	}
}

/*
 * Single-method contract for stopping an implementer's damage source.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IDeactivateDamageSource
	{
		void DeactivateDamageSource();
	}
}

/*
 * Single-method contract for starting an implementer's damage source.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IActivateDamageSource 
	{
		void ActivateDamageSource();
	}
}

/*
 * Single-method contract for objects that can be switched on.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IActivate 
	{
		void Activate();
	}
}

/*
 * Single-method contract for objects that can be switched off.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IDeactivate 
	{
		void Deactivate();
	}
}

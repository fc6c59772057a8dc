/*
 * Single-method contract for triggering an implementer's secondary action.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface ISecondaryAction
	{
		void SecondaryAction();
	}
}

/*
 * Single-method contract for triggering an implementer's primary action.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IPrimaryAction
	{
		void PrimaryAction();
	}
}

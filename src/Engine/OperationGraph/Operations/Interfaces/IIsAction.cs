/*
 * Exposes one bool, IsAction, for the implementer.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IIsAction
	{
		bool IsAction { get; }
	}
}

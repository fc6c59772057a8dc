/*
 * Empty class declared with no members and no explicit base class.
 */
namespace Engine.OperationGraph.Operations
{
	public class ChainNode
	{
	}
}

/*
 * Throwable contract with separate Hold and Throw calls.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IThrowable
	{
		void Hold();

		void Throw();
	}
}

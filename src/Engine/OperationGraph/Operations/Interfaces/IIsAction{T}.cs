/*
 * Enum-keyed form of IIsAction that answers with a bool for each action value.
 */
using System;

namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IIsAction<T> where T : Enum
	{
		bool IsAction(T action);
	}
}

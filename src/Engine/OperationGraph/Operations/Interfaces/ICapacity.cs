/*
 * Exposes current and maximum capacity, plus an event that passes the implementer itself on
 * change.
 */
using System;

namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface ICapacity
	{
		int Capacity { get; }
        
		int MaxCapacity { get; }

        event Action<ICapacity> CapacityChanged;
	}
}

/*
 * Exposes a heat value, an overheated flag, and an event carrying the new flag.
 */
using System;

namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IHeatHandler
	{
		float Heat { get; }
        
		bool IsOverheated { get; }

		event Action<bool> OverheatedEvent;
	}
}

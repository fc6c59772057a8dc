/*
 * Enum-keyed switches that enable or disable each state and report whether it is enabled.
 */
using System;

namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IEnableDisable<T> where T : Enum
	{
		void Enable(T state);

		void Disable(T state);

		bool IsEnabled(T state);
	}
}

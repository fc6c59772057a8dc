/*
 * Enum-keyed action contract: one query asks whether an action is allowed, and one call performs
 * it; both return bool.
 */
using System;
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IAction<T> where T : Enum
	{
		bool Action(T action);
		
		bool IsActionAllowed(T action);
	}
}

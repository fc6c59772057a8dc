/*
 * Appends a task to the AwaitablesZoneParameter fetched through GetOrAdd, so the loading
 * parameters accumulate tasks.
 */
using System.Threading.Tasks;

namespace Oblelin.Engine.ZoneManagement
{
	public static class AwaitablesExtension
	{
		public static void AddAwait(this ZoneLoadingParameters parameters, Task task)
		{
			parameters.GetOrAdd<AwaitablesZoneParameter>().Tasks.Add(task);
		}
	}

}

/*
 * Zone loading parameter holding a task list; the list instance is fixed, but its contents can
 * grow.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Oblelin.Engine.ZoneManagement
{
	public class AwaitablesZoneParameter : IZoneLoadingParameter
	{
		public List<Task> Tasks { get; } = new List<Task>();
	}
}

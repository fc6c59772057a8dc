/*
 * Bundles five settable delegates, four Actions and one bool-returning Func, with no logic of its
 * own; any not assigned stays null.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New
{
	public class Operation
	{
		public Action Init { get; set; }
		public Func<bool> Condition { get; set; }
		public Action Update { get; set; }
		public Action Finalize { get; set; }
		public Action Cancel { get; set; }
	}
}

/*
 * Two event bus keys that RollLogic dispatches when a roll starts and when it ends.
 */
using Oblelin.Engine.Events;

namespace Game.General.Scripts.Player {
	public class RollEvents {
		public static readonly EventBusEvent START = new EventBusEvent();
		public static readonly EventBusEvent END = new EventBusEvent();
	}
}

/*
 * Drives the IsConcealed event on a serialized UIEventDispatcher. Conceal dispatches true and
 * Reveal dispatches false, both passing the instant flag and token through, and Set chooses
 * between them from one bool. Each returned task is the dispatch task wrapped by
 * UnityDebugCatch<Exception>.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	public class ConcealableUI : MonoBehaviour, IUIBuiltinEventProvider
	{
		[SerializeField] private UIEventDispatcher m_dispatcher;

		/// <summary>
		/// IsConcealed is the only built-in event this component reports.
		/// </summary>
		public UIEvent BuiltInEvents => UIEvent.IsConcealed;

		public UIEventDispatcher LinkedDispatcher => m_dispatcher;

		public Task Conceal(bool instant, CancellationToken token)
		{
			return m_dispatcher.Dispatch(UIEvent.IsConcealed, true, instant, token).UnityDebugCatch<Exception>();
		}

		public Task Reveal(bool instant, CancellationToken token)
		{
			return m_dispatcher.Dispatch(UIEvent.IsConcealed, false, instant, token).UnityDebugCatch<Exception>();
		}

		public Task Set(bool concealed, bool instant = false, CancellationToken token = default)
		{
			if(!concealed)
				return Reveal(instant, token);
			return Conceal(instant, token);
		}
	}
}

/*
 * Async polling helpers that check every 25 ms. WaitUntil waits for a condition to hold, and
 * WaitForSeconds waits for real time to pass a deadline, so time scale does not affect it. The
 * token is checked only before each delay, so a condition that is already met returns without
 * throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine
{
	public static class TaskUtils
	{
		private const int SLEEP_TIME = 25;

		public static async Task WaitUntil(Func<bool> condition, CancellationToken token = default)
		{
			while (!condition())
			{
                token.ThrowIfCancellationRequested();
				await Task.Delay(SLEEP_TIME);
			}
		}

		public static async Task WaitForSeconds(float seconds, CancellationToken token = default)
		{
			var deadline = Time.realtimeSinceStartup + seconds;
			while (deadline > Time.realtimeSinceStartup)
			{
				token.ThrowIfCancellationRequested();
				await Task.Delay(SLEEP_TIME);
			}
		}
	}
}

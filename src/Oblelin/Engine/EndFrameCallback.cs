/*
 * Runs queued actions once per frame from a player loop entry inserted after the LateUpdate script
 * pass; the entry is registered automatically at runtime startup. Add queues an action for the
 * next run. Delay counts frames down in pending tuples and moves each action to the run queue when
 * its count reaches zero. An exception from one action is logged so the rest still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.LowLevel;

namespace Oblelin.Engine
{
	public static class EndFrameCallback
	{
		[RuntimeInitializeOnLoadMethod]
		private static void Initialize()
		{
			PlayerLoopSystem updateCallback = new PlayerLoopSystem();
			updateCallback.type = typeof(EndFrameCallback);
			updateCallback.updateDelegate = UpdateLoop;
			PlayerLoopExtensions.InsertAfter<UnityEngine.PlayerLoop.PreLateUpdate.ScriptRunBehaviourLateUpdate>(updateCallback);
		}

		public static void Add(Action callback)
		{
			m_callbacks.Add(callback);
		}

		public static void Delay(int frameCount, Action callback)
		{
			m_pending.Add((frameCount, callback));
		}

		private static void UpdateLoop()
		{
			for (var i = 0; i < m_pending.Count; i++)
			{
				var (frame, callback) = m_pending[i];

				// The count is decremented before the test, so Delay(1, x) or Delay(0, x) moves x
				// in this same pass and x runs in this call; Delay(2, x) is stored as 1 and runs
				// on the next call.
				frame--;
				if (frame <= 0)
				{
					// Next frame
					m_callbacks.Add(callback);

					m_pending.RemoveAt(i);
					// Steps back after RemoveAt so the element shifted into slot i is not skipped.
					i--;
				}
				else
				{
					m_pending[i] = (frame, callback);
				}
			}

			// Callbacks added from inside a callback are kept and run on the next loop.
			var count = m_callbacks.Count;
			for (var i = 0; i < count; i++)
			{
				var callback = m_callbacks[i];
				try
				{
					callback();
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}

			m_callbacks.RemoveRange(0, count);
		}

		private static List<Action> m_callbacks = new (10);
		private static List<(int frame, Action)> m_pending = new (10);
	}
}

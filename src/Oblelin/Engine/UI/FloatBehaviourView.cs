/*
 * When data arrives, registers each listed FloatBehaviour with the IFloatProvider and snaps it to
 * the provider's current value; when data is released, each behaviour is released from it.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
	public class FloatBehaviourView : DataReceiver<IFloatProvider>
	{
		[SerializeField] private FloatBehaviour[] m_behaviours;

		protected override void OnDataRelease(IFloatProvider data)
		{
			foreach (var behaviour in m_behaviours)
				data.Release(behaviour);
		}

		protected override void OnDataSet(IFloatProvider data)
		{
			foreach (var behaviour in m_behaviours)
			{
				data.Register(behaviour);
				behaviour.SetValue(data.CurrentValue);
			}
		}
	}
}

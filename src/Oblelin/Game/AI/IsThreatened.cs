/*
 * Conditional that mirrors the Threatened flag of this object's ThreatManager, fetched once on
 * awake, as Success or Failure.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI {

	public class IsThreatened : Conditional
	{

		private ThreatManager m_threatManager;

		public override void OnAwake()
		{
			m_threatManager = GetComponent<ThreatManager>();
		}

		public override TaskStatus OnUpdate()
		{
			if (!m_threatManager.Threatened)
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}

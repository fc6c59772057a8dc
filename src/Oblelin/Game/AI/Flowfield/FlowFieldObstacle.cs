/*
 * Marks a box-shaped area as blocked for the flow field manager. It registers itself when started
 * or enabled and removes itself when disabled. It notifies the manager again after moving far
 * enough or changing size, and ToGrid turns its box into grid bounds.
 */
using Oblelin.Engine;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Flowfield
{
	public class FlowFieldObstacle : MonoBehaviour
	{
		[SerializeField] private float m_treshold = 0.5f;
		[SerializeField] private Vector3 m_scale = Vector3.one;
		private Vector3 m_lastPosition = Vector3.zero;
		
		void Start() {
			m_lastPosition = transform.position;
			MonoSingleton<FlowfieldManager>.Instance?.AddObstacle(this);
		}

		void Update() {
			// Squared distances skip a square root. With the default threshold 0.5, a move longer
			// than 0.5 units (squared 0.25) is reported.
			if ((transform.position - m_lastPosition).sqrMagnitude > m_treshold * m_treshold) {
				m_lastPosition = transform.position;
				MonoSingleton<FlowfieldManager>.Instance.ObstacleMoved(this);
			}
		}

		void OnEnable() {
			MonoSingleton<FlowfieldManager>.Instance?.AddObstacle(this);
		}

		private void OnDisable() {
			MonoSingleton<FlowfieldManager>.Instance?.RemoveObstacle(this);
		}

		private void OnDrawGizmosSelected() {
			Gizmos.DrawWireCube(transform.position, Vector3.Scale(transform.localScale, m_scale));
		}

		public void UpdateScale(Vector3 scale) {
			m_scale = scale;
			MonoSingleton<FlowfieldManager>.Instance.ObstacleMoved(this);
		}

		public GridObstacle ToGrid() {
			var man = MonoSingleton<FlowfieldManager>.Instance;
			// The box is centered on the transform and sized by localScale times m_scale, so Min
			// and Max are opposite corners.
			Vector3 scale = Vector3.Scale(transform.localScale, this.m_scale);
			return new GridObstacle {Min = man.WorldToGrid(transform.position - scale * 0.5f), Max = man.WorldToGrid(transform.position + scale * 0.5f)};
		}
	}
}

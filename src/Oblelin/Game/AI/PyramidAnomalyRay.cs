/*
 * Draws a curved ray from this object to a target's shield attach point, then attaches a shield
 * and hides itself once a set duration has passed. Setup stores the target and timing and resets
 * progress to zero. Update rebuilds the arc every frame so it follows a moving target, and writes
 * the elapsed fraction to the material's _Progress value.
 */
using Game.Combat.Scripts.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class PyramidAnomalyRay : MonoBehaviour
	{
		[SerializeField] private LineRenderer m_lineRenderer;
		[SerializeField] private float m_height = 2;

		/// <summary>
		/// A fixed set of 20 arc samples. Setup sets the line renderer to the same count, and
		/// GetPointsNonAlloc refills this array each frame.
		/// </summary>
		private Vector3[] m_rayPoints = new Vector3[20];
		private int m_progressId;

		private const string PROGRESS_UNIFORM = "_Progress";

		private float m_duration;
		private float m_time;
		private float m_shieldLifeTime;
		private float m_shieldLifePercent;

		private AnomalyCharacterLogic m_target;
		private bool m_arrived;

		private void Awake()
		{
			m_progressId = Shader.PropertyToID(PROGRESS_UNIFORM);
		}

		public void Setup(AnomalyCharacterLogic target, float duration, float shieldLifeTime, float shieldLifePercent)
		{
			// On a null target the earlier state is kept. If m_target itself is null, Update then
			// deactivates the object.
			if (target == null)
				return;

			m_time = 0;
			m_duration = duration;
			m_arrived = false;
			m_shieldLifeTime = shieldLifeTime;
			m_shieldLifePercent = shieldLifePercent;
			m_target = target;

			m_lineRenderer.positionCount = m_rayPoints.Length;
			m_lineRenderer.material.SetFloat(m_progressId, 0);
		}

		private void Update()
		{
			if (m_target == null)
			{
				gameObject.SetActive(false);
				return;
			}

			m_time += Time.deltaTime;

			Trajectory trajectory = new Trajectory()
			{
				Height = m_height,
				From = transform.position,
				To = m_target.ShieldAttachPoint.position,
				Gravity = Physics.gravity,
			};

			trajectory.GetPointsNonAlloc(ref m_rayPoints, trajectory.Calculate());
			m_lineRenderer.SetPositions(m_rayPoints);

			if (!m_arrived)
			{
				// Worked example: 0.5 s into a 2 s duration gives 0.25. Clamp01 holds any
				// overshoot at 1.
				float progress = m_time / m_duration;
				progress = Mathf.Clamp01(progress);

				m_lineRenderer.material.SetFloat(m_progressId, progress);
				
				if (m_time >= m_duration)
				{
					// Setting m_arrived and deactivating the object means the shield is attached
					// once per Setup.
					m_target.AttachShield(m_shieldLifePercent, m_shieldLifeTime);
					m_arrived = true;
					gameObject.SetActive(false);
				}
			}

		}
	}
}

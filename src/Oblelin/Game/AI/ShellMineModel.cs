/*
 * Visual part of the shell mine. On Start it scales the crystal along m_sizeCurve over
 * m_animationTime seconds. ShowWarning plays the warning effect with the given size and a lifetime
 * stretched by a border fraction.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
	public class ShellMineModel : ExplosiveModel
	{
		[SerializeField] private AnimationCurve m_sizeCurve = AnimationCurve.Linear(0, 0.1f, 1, 1.0f);
		[SerializeField] private float m_animationTime = 0.25f;
		
		[SerializeField] private VisualEffect m_warningVFX;
		[SerializeField] private Transform m_crystal;
		private const float BORDER_SIZE = 0.2f;

		/// <summary>
		/// Cached ids for the effect's exposed Lifetime and Size properties, set in ShowWarning.
		/// </summary>
		private static readonly int LIFETIME_HASH = Shader.PropertyToID("Lifetime");
		private static readonly int SIZE_HASH = Shader.PropertyToID("Size");

		private void Start()
		{
			float size = m_sizeCurve.Evaluate(0);
			m_crystal.transform.localScale = new Vector3(size, size, size);
			StartCoroutine(AnimateScale());
		}

		/// <summary>
		/// The loop stops before t reaches m_animationTime, so the final curve value is applied
		/// afterwards. With the defaults, the scale grows from 0.1 to 1.0 over 0.25 s.
		/// </summary>
		private IEnumerator AnimateScale()
		{
			float t = 0;

			while (t < m_animationTime)
			{
				float lerp = Mathf.Clamp01(t / m_animationTime);
				float size = m_sizeCurve.Evaluate(lerp);
				m_crystal.transform.localScale = new Vector3(size, size, size);

				t += Time.deltaTime;
				yield return null;
			}

			float lastSize = m_sizeCurve.Evaluate(1);
			m_crystal.transform.localScale = new Vector3(lastSize, lastSize, lastSize);
		}

		public void ShowWarning(float size, float lifeTime)
		{
			m_warningVFX.SetFloat(SIZE_HASH, size);
			// Worked example: a lifeTime of 4 gives 4 + 4 × 0.2 = 4.8 seconds.
			m_warningVFX.SetFloat(LIFETIME_HASH, lifeTime + lifeTime * BORDER_SIZE);
			m_warningVFX.Play();
		}
	}
}

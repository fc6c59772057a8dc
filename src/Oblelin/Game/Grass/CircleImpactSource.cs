/*
 * A circular grass impact that registers itself while enabled and unregisters when disabled. It
 * packs its ground position, radius and burn amount into one Vector4.
 */
using UnityEngine;

namespace Oblelin.Game.Grass
{
	[ExecuteInEditMode]
	public class CircleImpactSource : ImpactSource
	{
		[SerializeField]
		private float m_radius = 1f;
		[Range(0f, 1f)]
		[SerializeField]
		private float m_burn;

		protected override Vector4 EncodeImpact()
		{
			Vector3 position = transform.position;
			// World Y is dropped. The packed layout is x = world X, y = world Z, z = radius and w
			// = burn in 0..1.
			return new Vector4(position.x, position.z, m_radius, m_burn);
		}

		private void OnEnable()
		{
			AddImpact();
		}

		private void OnDisable()
		{
			RemoveImpact();
		}
	}
}

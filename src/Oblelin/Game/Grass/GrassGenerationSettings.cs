/*
 * An asset of grass blade shape parameters that are pushed into a compute shader as uniforms. The
 * shader property IDs are resolved once in static fields and reused by every Apply call.
 */
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	[System.Serializable]
	[CreateAssetMenu(menuName = "Oblelin/Config/ProceduralGeometry/GrassGenerationSettings")]
	public class GrassGenerationSettings : ScriptableObject
	{
		[Range(0f, 10f)]
		[SerializeField]
		private float m_bladeWidth = 1f;
		[Range(0f, 10f)]
		[SerializeField]
		private float m_bladeWidthRandom = 0.05f;
		[Range(0f, 10f)]
		[SerializeField]
		private float m_bladeHeight = 1f;
		[Range(0f, 10f)]
		[SerializeField]
		private float m_bladeHeightRandom = 0.3f;
		/// <summary>
		/// The range is enforced only in the inspector. Apply sets whatever count its caller
		/// passes.
		/// </summary>
		[SerializeField]
		[Range(1, 10)]
		private int m_bladeSegmentsCount = 1;
		[Range(-10f, 10f)]
		[SerializeField]
		private float m_bladeForward;
		[Range(0f, 360f)]
		[SerializeField]
		private float m_bladeRandomMaxAngle;
		
		/// <summary>
		/// Integer IDs from PropertyToID avoid a string lookup on each Set call.
		/// </summary>
		private static readonly int BLADE_SEGMENTS_ID = Shader.PropertyToID("_BladeSegments");
		private static readonly int BLADE_HEIGHT_ID = Shader.PropertyToID("_BladeHeight");
		private static readonly int BLADE_WIDTH_ID = Shader.PropertyToID("_BladeWidth");
		private static readonly int BLADE_FORWARD_ID = Shader.PropertyToID("_BladeForward");
		private static readonly int BLADE_RANDOM_MAX_ANGLE_ID = Shader.PropertyToID("_BladeRandomMaxAngle");
		private static readonly int BLADE_HEIGHT_RANDOM_ID = Shader.PropertyToID("_BladeHeightRandom");
		private static readonly int BLADE_WIDTH_RANDOM_ID = Shader.PropertyToID("_BladeWidthRandom");

		public int BladeSegmentsCount => m_bladeSegmentsCount;

		/// <summary>
		/// The segment count set here is the argument, not m_bladeSegmentsCount. BladeSegmentsCount
		/// exposes the stored value for callers that want to pass it.
		/// </summary>
		public void Apply(ComputeShader shader, int bladeSegmentsCount)
		{
			shader.SetInt(BLADE_SEGMENTS_ID, bladeSegmentsCount);
			shader.SetFloat(BLADE_HEIGHT_ID, m_bladeHeight);
			shader.SetFloat(BLADE_HEIGHT_RANDOM_ID, m_bladeHeightRandom);
			shader.SetFloat(BLADE_WIDTH_ID, m_bladeWidth);
			shader.SetFloat(BLADE_WIDTH_RANDOM_ID, m_bladeWidthRandom);
			shader.SetFloat(BLADE_FORWARD_ID, m_bladeForward);
			shader.SetFloat(BLADE_RANDOM_MAX_ANGLE_ID, m_bladeRandomMaxAngle);
		}
	}
}

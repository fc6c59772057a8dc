/*
 * Abstract base for grass container components. It holds the serialized generation parameters
 * (density, material, deviation, seed and map size) and exposes read-only accessors for most of
 * them.
 */
using UnityEngine;
using Unity.Mathematics;

namespace Oblelin.Game.Grass
{
	public abstract class BaseGrassContainer : MonoBehaviour
	{
		[SerializeField]
		protected float m_density = 100f;
			
		public float Density => m_density;
		[SerializeField]
		protected UnityEngine.Material m_material;
		[SerializeField]
		protected Vector2 m_deviation = new Vector2(0.05f, 0.05f);
		public Vector2 Deviation => m_deviation;
		[SerializeField]
		protected int m_seed;
		[SerializeField]
		protected Vector2Int m_mapSize = new Vector2Int(300, 300);
		public Vector2Int MapSize => m_mapSize;
		public Material Material => m_material;
		/// <summary>
		/// This field lacks SerializeField and is not public, so Unity does not serialize it and it
		/// keeps its default of true.
		/// </summary>
		protected bool m_castShadow = true;
		/// <summary>
		/// True only while the static counter is above zero.
		/// </summary>
		public static bool HasGrass => s_grassContainersCount > 0;
		private static int s_grassContainersCount;
	}
}

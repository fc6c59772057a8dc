/*
 * Grass container variant that runs in edit mode and needs a mesh filter and mesh renderer on its
 * object.
 */
using UnityEngine;
using Unity.Mathematics;

namespace Oblelin.Game.Grass
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class BakedGrassContainer : BaseGrassContainer
	{
		private MeshFilter m_meshFilter;
	}
}

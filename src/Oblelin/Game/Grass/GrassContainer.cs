/*
 * A grass container that keeps a static set of every awake instance and can show or hide one grass
 * mesh per container by world position. The position is turned into a grid cell and then into an
 * index in each container's mesh array. That index uses the container's map size and its square
 * mesh size.
 */
using System;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	[ExecuteInEditMode]
	public class GrassContainer : BaseGrassContainer
	{
		[SerializeField]
		private MeshFilter[] m_grassMeshes = Array.Empty<MeshFilter>();
		[SerializeField]
		private int m_meshSize = 4;

		public static void SetActiveForGrass(float3 position, bool isActive)
		{
			foreach (GrassContainer container in _containers)
			{
				int2 mapSize = container.m_mapSize.ToInt2();
				int2 size = new int2(container.m_meshSize, container.m_meshSize);
				// The world position becomes a grid cell, whose X and Z are mapped to a mesh index
				// for this container's layout.
				int index = ((int2)BasePlanningUtils.WorldToGrid(position).xz).GridToFoundationInstanceIndex(mapSize, size);
				
				if(container.m_grassMeshes[index] != null)
					container.m_grassMeshes[index].gameObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// Filled in Awake and emptied in OnDestroy. SetActiveForGrass reaches every container
		/// through this set.
		/// </summary>
		private static System.Collections.Generic.HashSet<GrassContainer> _containers = new System.Collections.Generic.HashSet<GrassContainer>();

		private void Start()
		{
			transform.position = Vector3.zero;
		}

		private void Awake()
		{
			_containers.Add(this);
		}

		private void OnDestroy()
		{
			_containers.Remove(this);
		}
		
		public MeshFilter[] GrassMeshes => m_grassMeshes;
	}
}

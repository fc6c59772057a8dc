/*
 * Scatters random grass points over a square terrain and builds point-topology meshes from them.
 * Each frame it also passes the position of the first CharacterController found to the grass
 * material. GenerateField splits the terrain into an N by N grid of patches and fills a shared
 * vertex list with random points for each patch. It then drains that list into child meshes of up
 * to 65000 points each.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	public class GrassGenerator : MonoBehaviour
	{
		[SerializeField]
		private float m_terrainSize = 64;

		[SerializeField]
		private Material m_grassMaterial;
		private Transform m_player;

		private List<Vector3> m_verts = new List<Vector3>();

		private void Update()
		{
			// Searches for a CharacterController only until one is found, then caches its
			// transform.
			if (m_player == null)
			{
				CharacterController characterController = FindObjectOfType<CharacterController>();
				if (characterController != null)
					m_player = characterController.transform;
			}

			if(m_player != null)
				m_grassMaterial.SetVector("_PlayerPosition", m_player.transform.position);
		}

		private void GenerateField(int grassPatchRowCount, int grassCountPerPatch)
		{
			// The index list 0..64999 is reused for every chunk, because each mesh's points index
			// its own vertices starting from zero.
			List<int> indices = new List<int>();
	        for (int j = 0; j < 65000; j++)
	        {
	            indices.Add(j);
	        }

	        Vector3 startGridPosition = new Vector3(0, 0, 0);
	        // The patch edge is the terrain size divided by the row count. For example, 64 units
	        // and 8 rows give 8-unit patches, filled along X and then stepping along Z.
	        Vector3 gridSize = new Vector3(m_terrainSize / grassPatchRowCount, 0,
	            m_terrainSize / grassPatchRowCount);

	        for (int j = 0; j < grassPatchRowCount; j++)
	        {
	            for (int i = 0; i < grassPatchRowCount; i++)
	            {
	                GenerateGrass(startGridPosition, gridSize, grassCountPerPatch);
	                startGridPosition.x += gridSize.x;
	            }

	            startGridPosition.x = 0;
	            startGridPosition.z += gridSize.z;
	        }

	        // Each pass takes up to 65000 points from the front of the list. For example, 150000
	        // points produce meshes of 65000, 65000 and 20000.
	        while (m_verts.Count > 0)
	        {
	            MeshFilter grassPatch;
	            Mesh mesh = new Mesh();
	            mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
	            mesh.vertices = m_verts.GetRange(0, System.Math.Min(65000, m_verts.Count)).ToArray();
	            mesh.SetIndices(indices.GetRange(0, System.Math.Min(65000, m_verts.Count)).ToArray(), MeshTopology.Points, 0);
	            GameObject grassLayer = new GameObject("grassLayer")
	            {
	                transform =
	                {
	                    parent = transform,
	                    localPosition = Vector3.zero
	                }
	            };
	            grassPatch = grassLayer.AddComponent<MeshFilter>();
	            MeshRenderer renderer = grassLayer.AddComponent<MeshRenderer>();
	            renderer.sharedMaterial = m_grassMaterial;
	            grassPatch.mesh = mesh;
	            m_verts.RemoveRange(0, System.Math.Min(65000, m_verts.Count));
	        }
		}

		/// <summary>
		/// Appends grassCountPerPatch points at height 0, placed uniformly within the patch on X
		/// and Z.
		/// </summary>
		private void GenerateGrass(Vector3 startPosition, Vector3 patchSize, int grassCountPerPatch)
		{
			for (int i = 0; i < grassCountPerPatch; i++)
			{
				float posZ = UnityEngine.Random.Range(0, patchSize.z);
				float posX = UnityEngine.Random.Range(0, patchSize.x);
				Vector3 grassPositions = new Vector3(startPosition.x + posX, 0, startPosition.z +  posZ);
				m_verts.Add(grassPositions);
			}
		}
	}
}

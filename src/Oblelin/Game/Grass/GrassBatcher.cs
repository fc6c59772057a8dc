/*
 * Groups child GrassMesh components by material. For each material, it renders every mesh's
 * drawn-data texture into one texture that covers all meshes in the group. The group's world
 * bounds come from each mesh's position and size. Each mesh is drawn into the normalized rectangle
 * it occupies and is then switched to the batched material with those bounds. The combined image
 * is read back into a point-filtered, clamped RGBA32 Texture2D that the material receives as
 * _DataTexture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using float2 = Unity.Mathematics.float2;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;
using bool4 = Unity.Mathematics.bool4;

namespace Oblelin.Game.Grass
{
	public class GrassBatcher : MonoBehaviour
	{
		[SerializeField]
		private int2 m_textureResolution = new int2(2048, 2048);

		private void Start()
		{
		}

		private void GenerateBatches()
		{
			GrassMesh[] grassMeshes = GetComponentsInChildren<GrassMesh>();
			
			// Keyed by material, so meshes that share a material end up in the same batch. Meshes
			// without a material are skipped.
			Dictionary<Material, Batch> batches = new Dictionary<Material, Batch>();

			
			foreach (GrassMesh grassMesh in grassMeshes)
			{
				if (grassMesh.Material == null)
				{
					continue;
				}
				
				if (!batches.ContainsKey(grassMesh.Material))
				{
					batches.Add(grassMesh.Material, new Batch(grassMesh.Material));
				}
				batches[grassMesh.Material].GrassMeshes.Add(grassMesh);
			}

			foreach (KeyValuePair<Material,Batch> batchEntry in batches)
			{
				GenerateBatchTexture(batchEntry.Value);
			}
		}

		private void GenerateBatchTexture(Batch batch)
		{
			// Bounds must exist before drawing, because the texture scale and every rectangle
			// below are derived from them.
			batch.CalculateBounds();
			
			RenderTexture texture = RenderTexture.GetTemporary(m_textureResolution.x, m_textureResolution.y, 0);
			RenderTexture previousTextureActive = RenderTexture.active;
			RenderTexture.active = texture;
			GL.Clear(true, true, new Color(0f, 0f, 0f, 0f));
			// Maps x and y to 0..1 with y flipped, so the rectangles below are in normalized units
			// with the origin at the top-left.
			GL.LoadPixelMatrix(0, 1, 1, 0);
			Bounds bounds = batch.Bounds;
			Vector3 position = transform.position;
			Texture2D outputTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false)
			{
				anisoLevel = 0,
				wrapMode = TextureWrapMode.Clamp,
				filterMode = FilterMode.Point
			};
			batch.Material.SetTexture("_DataTexture", outputTexture);

			// Maps world X and Z extents to 0..1. For example, bounds of 64 by 32 units give
			// (1/64, 1/32).
			batch.Material.SetVector("_DataTextureScale",
				new Vector4(1f / bounds.size.x, 1f / bounds.size.z));
			
			
			foreach (GrassMesh grassMesh in batch.GrassMeshes)
			{
				GrassMeshData data = grassMesh.Data;
				
				
				Vector3 p = grassMesh.transform.position - position;
				int2 s = grassMesh.Size;

				// The Y position is flipped to match the top-left origin. For example, with bounds
				// depth 64, p.z = 16 and s.y = 16, the rectangle starts at y = (64 - 16 - 16) / 64
				// = 0.5.
				Graphics.DrawTexture(new Rect(p.x / bounds.size.x, (bounds.size.z - p.z - s.y) / bounds.size.z, s.x / bounds.size.x, s.y / bounds.size.z), data.DrawnData);
				grassMesh.SetBatchedMaterial(batch.Material, bounds);
			}
 
			outputTexture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0, false);
			// Mipmaps are not updated, and makeNoLongerReadable drops the CPU copy once the pixels
			// are uploaded.
			outputTexture.Apply(false, true);
    
			RenderTexture.active = previousTextureActive;
			RenderTexture.ReleaseTemporary(texture);
		}

		/// <summary>
		/// A mutable struct stored by value in the dictionary. Its GrassMeshes list is a reference,
		/// so adding through the dictionary indexer reaches the same list.
		/// </summary>
		private struct Batch
		{
			public Material Material;
			public List<GrassMesh> GrassMeshes;
			public Bounds Bounds;

			public Batch(Material material)
			{
				Material = material;
				GrassMeshes = new List<GrassMesh>();
				Bounds = new Bounds();
			}

			public void CalculateBounds()
			{
				// Starts from an empty Bounds at the origin, so the result always contains the
				// world origin as well as every mesh.
				Bounds = new Bounds();

				foreach (GrassMesh grassMesh in GrassMeshes)
				{
					Vector3 position = grassMesh.transform.position;
					int2 size = grassMesh.Size;
					Bounds.Encapsulate(position);
					// Each mesh spans from its position to its position plus its size on X and Z.
					Bounds.Encapsulate(position + new Vector3(size.x, 0, size.y));
				}
			}
		}
	}
}

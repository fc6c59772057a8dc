/*
 * Builds grass on a grid of quads. GrassMeshData supplies a list of quads, each with one mesh or
 * several LOD meshes. Each quad gets a child GameObject placed in local XZ and, when a terrain is
 * set, raised to the lowest terrain height under it. A rebuild first remakes the data texture,
 * combining the drawn data with the terrain heightmap when height is baked. It then picks the
 * material and fills a property block per renderer. Children are reused by index across rebuilds,
 * so a settings event or a batched material change edits existing objects rather than recreating
 * them. A static set of enabled meshes lets other code hide the quad under a world position and
 * tells the impact renderer whether grass exists.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using float2 = Unity.Mathematics.float2;
using float3 = Unity.Mathematics.float3;
using int2 = Unity.Mathematics.int2;

namespace Oblelin.Game.Grass
{
    [ExecuteAlways]
    public class GrassMesh : MonoBehaviour
    {
        /// <summary>
        /// One child GameObject per quad, in the same order as m_quads; on rebuild, entries are
        /// reused by index and extras are destroyed.
        /// </summary>
        private List<GameObject> m_instances = new List<GameObject>();

        private List<GrassQuad> m_quads = new List<GrassQuad>();
        [SerializeField] 
        private GrassMeshData m_data;

        [SerializeField] 
        private Terrain m_terrain;

        [SerializeField] private bool m_bakeHeight = true;

        [SerializeField] private int2 m_size = new(10, 10);

        [SerializeField] private ShadowCastingMode m_shadowCastingMode;

        [SerializeField]
        private Material m_material;

        /// <summary>
        /// The material that renderers actually use: m_material itself, a runtime copy when
        /// instancing is optimized, or a shared material from SetBatchedMaterial.
        /// </summary>
        private Material m_instanceMaterial;

        [SerializeField]
        private GrassGenerationSettings m_settings;

        /// <summary>
        /// When true, generated children get DontSave and show in the hierarchy; otherwise they get
        /// HideAndDontSave.
        /// </summary>
        private bool m_showGeneratedMesh;

        private Texture m_dataTexture;
        /// <summary>
        /// Full density and details until Start reads the player's settings or a settings event
        /// arrives.
        /// </summary>
        private GrassGraphicsSettings m_graphicsSettings = new GrassGraphicsSettings(1, 1);

        private bool m_batchModeEnabled = false;

        // Batched param
        private Vector2 m_batchedTextureOffset = Vector2.zero;
        private Vector2 m_batchedTextureScale = Vector2.one;

        private bool HasData => m_data != null;

        public int2 Size => m_size;

        public Material Material => m_material;

        public GrassMeshData Data => m_data;

        /// <summary>
        /// Holds every enabled GrassMesh: OnEnable adds it and OnDisable removes it.
        /// </summary>
        private static HashSet<GrassMesh> s_activeGrass = new HashSet<GrassMesh>();
        public static bool HasActiveGrass => s_activeGrass.Count > 0;

        /// <summary>
        /// In each enabled grass mesh, shows or hides the quad that covers the given world
        /// position; entries that compare equal to null are skipped.
        /// </summary>
        public static void SetActive(float3 position, bool isActive)
        {
            foreach (var grass in s_activeGrass)
            {
                if (grass == null)
                    continue;

                grass.ClearGrassInternal(position, isActive);
            }
        }

        /// <summary>
        /// Converts the world position to grid cells, snaps it to a 4 by 4 foundation and looks the
        /// child up by its generated name. A quad is found only if its name was built from that
        /// same snapped position; otherwise nothing changes.
        /// </summary>
        private void ClearGrassInternal(float3 position, bool isActive)
        {
            Vector2Int foundationSize = new Vector2Int(4, 4);
            float2 grid = BasePlanningUtils.WorldToGrid(position).xz;
            var gridPos = new Vector2Int((int)grid.x, (int)grid.y);
            var quadPos = BasePlanningUtils.GetFoundationSnappedPosition(gridPos, foundationSize);
            Transform transform = base.transform.Find(GetQuadName(quadPos));
            if (transform != null)
            {
                transform.gameObject.SetActive(isActive);
            }
        }


        private string GetQuadName(Vector2Int quadPos)
        {
            // Quad (8, 12) gives "GrassQuad[8-12]". ClearGrassInternal finds quads by this exact
            // form, so the two must change together.
            return $"GrassQuad[{quadPos.x}-{quadPos.y}]";
        }

        private void Start()
        {
            if (Application.isPlaying)
            {
                // The player's graphics settings are read only in play mode; in edit mode the 1, 1
                // defaults stay.
                GraphicSettings settings = Singleton<GraphicSettingsManager>.Instance.GraphicSettings;
                m_graphicsSettings = new GrassGraphicsSettings(settings.GrassDensity, settings.GrassQuality);
                if (HasData)
                {
                    // Rebuilds with the player's settings, and only when data is assigned, because
                    // SettingsUpdated uses m_data without a check.
                    SettingsUpdated();
                }
            }
        }

        /// <summary>
        /// Switches to a shared batched material and stores the world XZ of the bounds' minimum
        /// corner, relative to this object's position, as the texture offset. A previous runtime
        /// copy is destroyed only on the first switch into batch mode and only if it is not
        /// m_material, so the asset material is not destroyed here.
        /// </summary>
        public void SetBatchedMaterial(Material material, Bounds bounds)
        {
            bool wasBatched = m_batchModeEnabled;
            m_batchModeEnabled = true;
            var position = transform.position;
            m_batchedTextureOffset = new Vector2(position.x + bounds.min.x, position.z + bounds.min.z);

            if (m_instanceMaterial != null && m_instanceMaterial != m_material && !wasBatched)
            {
                // Destroys a copied instance material before the shared batched material
                // replaces it.
                CoreUtils.Destroy(m_instanceMaterial);
            }
            m_instanceMaterial = material;
            GenerateMesh();
        }

        private void GenerateMeshNotInBuild()
        {
            GenerateMesh();
        }

        /// <summary>
        /// Regenerates before registering, so a mesh that already has data renders without waiting
        /// for a settings event.
        /// </summary>
        private void OnEnable()
        {
            GenerateMeshNotInBuild();
            EventBus.AddListener<GrassGraphicsSettings>(GrassEvents.SETTINGS_UPDATED, ApplyGraphicsSettings);
            s_activeGrass.Add(this);

            // Fix for editor, if we disabled grass, the impact wont be displayed.
            if (!Application.isPlaying && GrassImpactRenderer.Instance == null && s_activeGrass.Count == 1)
            {
                Shader.SetGlobalTexture(GrassShaderNames.Impact.IMPACT_TEXTURE, Texture2D.blackTexture);
            }
        }

        private void OnDisable()
        {
            // Destroys the quad children only; the data texture is kept until OnDestroy.
            Clear();
            EventBus.RemoveListener<GrassGraphicsSettings>(GrassEvents.SETTINGS_UPDATED, ApplyGraphicsSettings);
            s_activeGrass.Remove(this);
        }

        private void ApplyGraphicsSettings(GrassGraphicsSettings graphicsSettings)
        {
            m_graphicsSettings = graphicsSettings;
            SettingsUpdated();
        }

        /// <summary>
        /// Clearing the reference makes ValidateInstanceMaterial choose or copy the material again.
        /// Every renderer under each quad, including LOD children, then gets the result.
        /// </summary>
        private void UpdateMaterial()
        {
            m_instanceMaterial = null;
            ValidateInstanceMaterial();
            if (m_instances == null) return;
            foreach (var meshInstance in m_instances)
            {
                foreach (var filter in meshInstance.GetComponentsInChildren<MeshRenderer>())
                {
                    filter.sharedMaterial = m_instanceMaterial;
                }
            }           
        }

        private void UpdateFlags()
        {
            foreach (var instance in m_instances)
            {
                instance.hideFlags = m_showGeneratedMesh ? HideFlags.DontSave : HideFlags.HideAndDontSave;
            }
        }

        private void OnDestroy()
        {
            Clear();
            // Only a RenderTexture is destroyed. When the data texture is the data asset's
            // DrawnData, the reference is just dropped.
            if (m_dataTexture is RenderTexture rt)
            {
                CoreUtils.Destroy(rt);
            }
            m_dataTexture = null;
        }

        private void Clear()
        {
            foreach (var instance in m_instances)
            {
                // In play mode Destroy is deferred; in edit mode DestroyImmediate is used instead.
                if (Application.isPlaying)
                {
                    Destroy(instance);
                }
                else
                {
                    DestroyImmediate(instance);
                }
            }

            m_instances.Clear();
        }

        /// <summary>
        /// Samples terrain height in world space at the quad's centre and four corners and returns
        /// the lowest, so the quad never floats above any of them. For samples of 2.0, 1.5, 2.4,
        /// 1.8 and 2.1 it returns 1.5. The value is relative to the terrain, so the caller adds the
        /// terrain's own y.
        /// </summary>
        private float GetHeightForQuad(GrassQuad grassQuad)
        {
            var position = new float3(grassQuad.Position.x, 0, grassQuad.Position.y);
            var offset = new float3(m_data.QuadSize.x, 0, m_data.QuadSize.y);

            // (p + p + offset) * 0.5 equals p + offset / 2, which is the centre of the quad.
            var positionWorldSpace = base.transform.TransformPoint((position + position + offset) * 0.5f);
            var lowerLeftWorldSpace = base.transform.TransformPoint(position);
            var upperRightWorldSpace = base.transform.TransformPoint(position + offset);
            var lowerRightWorldSpace = base.transform.TransformPoint(new float3(position.x + offset.x, 0, position.z));
            var upperLeftWorldSpace = base.transform.TransformPoint(new float3(position.x, 0, position.z + offset.z));

            var center = m_terrain.SampleHeight(positionWorldSpace);
            var lowerLeft = m_terrain.SampleHeight(lowerLeftWorldSpace);
            var upperRight = m_terrain.SampleHeight(upperRightWorldSpace);
            var lowerRight = m_terrain.SampleHeight(lowerRightWorldSpace);
            var upperLeft = m_terrain.SampleHeight(upperLeftWorldSpace);

            var min = math.min(math.min(math.min(math.min(center, lowerLeft), lowerRight), upperLeft), upperRight);

            return min;
        }

        /// <summary>
        /// Runs from Start and from settings events. It needs m_data to be non-null, because
        /// ClearCache is called before the null check in GenerateMesh.
        /// </summary>
        private void SettingsUpdated()
        {
            m_data.ClearCache();
            GenerateMesh();
        }

        private void ValidateInstanceMaterial()
        {
            // In play mode with optimized instancing, each GrassMesh uses its own copy of the
            // material and puts the data texture on it. SetupMesh then leaves that texture out of
            // the property blocks.
            if (Application.isPlaying && SingletonScriptableObject<ComputeGeometrySettings>.Instance.OptimizeInstancing)
            {
                if (m_instanceMaterial == null)
                {
                    m_instanceMaterial = Instantiate(m_material);
                }

                m_instanceMaterial.SetTexture("_DataTexture", m_dataTexture);
            }
            else if (!m_batchModeEnabled || m_instanceMaterial == null)
            {
                // A batched material set by SetBatchedMaterial is kept; otherwise the asset
                // material m_material is used directly.
                m_instanceMaterial = m_material;
            }
            // When height is not baked into the data texture, the terrain heightmap is put on the
            // chosen material instead.
            if (m_terrain != null && !m_bakeHeight)
            {
                var heightTexture = m_terrain.terrainData.heightmapTexture;
                m_instanceMaterial.SetTexture("_HeightTexture", heightTexture);
            }
        }

        private void RegenerateMesh()
        {
            Clear();
            GenerateMesh();
        }

        private void GenerateMesh()
        {
            // Without data there is nothing to build, and any existing children are left as they
            // are.
            if (m_data == null) return;

            // A zero size means the generation data's map size is used. The size is stored, so
            // later rebuilds keep it.
            if (m_size.Equals(int2.zero))
            {
                m_size = GridUtils.ToInt2(m_data.GenerationData.MapSize);
            }

            ValidateData();
            ValidateInstanceMaterial();

            // The previous quad list is passed in and replaced by the result for the current size
            // and settings.
            m_quads = m_data.GetQuads(m_size, m_settings, m_graphicsSettings, m_quads, 30000);

            // Checks that the quad count stays below 65535.
            Debug.Assert(m_quads.Count < ushort.MaxValue);

            // Delete instances that are not needed
            for (int i = m_instances.Count - 1; i >= m_quads.Count; i--)
            {
                var instance = m_instances[i];
                m_instances.RemoveAt(i);
                if (Application.isPlaying)
                {
                    Destroy(instance);
                }
                else
                {
                    DestroyImmediate(instance);
                }
            }
            
            // Existing children are reused by index and renamed to their new quad, so the name
            // lookup in ClearGrassInternal finds the quad that now stands there.
            for (int iQuad = 0; iQuad < m_quads.Count; iQuad++)
            {
                var quad = m_quads[iQuad];
                var quadPos = new Vector2Int((int)quad.Position.x, (int)quad.Position.y);
                // A new child is made when the list is shorter than the quad count, or when an
                // entry was destroyed elsewhere and now compares equal to null.
                if (iQuad >= m_instances.Count)
                {
                    var newInstance = new GameObject(GetQuadName(quadPos));
                    newInstance.transform.SetParent(transform);
                    m_instances.Add(newInstance);
                }
                else if (m_instances[iQuad] == null)
                {
                    var newInstance = new GameObject(GetQuadName(quadPos));
                    newInstance.transform.SetParent(transform);
                    m_instances[iQuad] = newInstance;
                }

                var meshInstance = m_instances[iQuad];
                meshInstance.name = GetQuadName(quadPos);
                // Quad positions are XZ in this object's local space, and y starts at 0.
                var position = new Vector3(quad.Position.x, 0, quad.Position.y);
                meshInstance.transform.localPosition = position;
                // With a terrain, world y becomes the lowest sampled height plus the terrain's own
                // y: a minimum of 1.5 on a terrain at y 10 puts the quad at y 11.5.
                if (m_terrain != null)
                {
                    var height = GetHeightForQuad(quad);
                    position = meshInstance.transform.position;
                    position.y = height + m_terrain.transform.position.y;
                    meshInstance.transform.position = position;
                }

                meshInstance.hideFlags = m_showGeneratedMesh ? HideFlags.DontSave : HideFlags.HideAndDontSave;

                var meshes = quad.Meshes;
                if (meshes.Length == 1)
                {
                    // It means that we don't have lods, so we add the filter directly on the gameobject
                    var mesh = meshes[0];
                    // The filter and renderer go on the quad object itself. LOD children left from
                    // an earlier build are deactivated, not destroyed, so they can be reused
                    // later.
                    AddComponentIfAbsent<MeshFilter>(meshInstance);
                    AddComponentIfAbsent<MeshRenderer>(meshInstance);
                    meshInstance.GetComponent<MeshRenderer>().enabled = true;
                    for (int iChild = 0; iChild < meshInstance.transform.childCount; iChild++)
                    {
                        meshInstance.transform.GetChild(iChild).gameObject.SetActive(false);
                    }
                    SetupMesh(meshInstance.transform, mesh, quad);
                }
                else
                {
                    // Each LOD mesh goes on a child at the same index; children are created only
                    // when missing and extras are deactivated.
                    var parentRenderer = meshInstance.GetComponent<MeshRenderer>();
                    // The quad's own renderer, left from a single-mesh build, is disabled so that
                    // it does not draw on top of the LOD children.
                    if (parentRenderer != null)
                    {
                        parentRenderer.enabled = false;
                    }
                    for (int iInstance = 0; iInstance < meshes.Length; iInstance++)
                    {
                        var mesh = meshes[iInstance];
                        var childCount = meshInstance.transform.childCount;
                        if (iInstance >= childCount)
                        {
                            // Made only when needed, so that the GetChild call below finds a child
                            // at this index.
                            var go = new GameObject($"GrassMesh{iInstance}");
                            go.AddComponent<MeshFilter>();
                            go.AddComponent<MeshRenderer>();
                            go.transform.parent = meshInstance.transform;
                            go.transform.localPosition = Vector3.zero;
                        }

                        var instance = meshInstance.transform.GetChild(iInstance);
                        instance.gameObject.SetActive(true);
                        SetupMesh(instance, mesh, quad);
                    }
                    for (int iChild = meshes.Length; iChild < meshInstance.transform.childCount; iChild++)
                    {
                        meshInstance.transform.GetChild(iChild).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void AddComponentIfAbsent<T>(GameObject go) where T : Component
        {
            var component = go.GetComponent<T>();
            if (component == null)
            {
                go.AddComponent<T>();
            }
        }
        
        private void ValidateData()
        {
            // Only a texture created here is destroyed; DrawnData assigned in the unbaked path is
            // not a RenderTexture of ours to free.
            if (m_dataTexture != null)
            {
                if (m_dataTexture is RenderTexture rt)
                {
                    rt.Release();
                    CoreUtils.Destroy(rt);
                    m_dataTexture = null;
                }
            }
            var drawnData = m_data.DrawnData;
           
            // A texture with two 16-bit normalized channels, sized like the drawn data; random
            // write lets the combine pass write into it.
            m_dataTexture =
                new RenderTexture(drawnData.width, drawnData.height, 0, GraphicsFormat.R16G16_UNorm)
                {
                    enableRandomWrite = true
                };

            RenderData();
        }

        private void RenderData()
        {
            // When height is baked, the drawn data and the terrain heightmap are combined into
            // m_dataTexture. With no terrain, a black height texture and a zero scale and offset
            // are used.
            if (m_bakeHeight)
            {
                var drawnData = m_data.DrawnData;
                var offset = float2.zero;
                var heightScale = float2.zero;
                Texture heightTexture = Texture2D.blackTexture;
                if (m_terrain != null)
                {
                    heightTexture = m_terrain.terrainData.heightmapTexture;
                    var position = base.transform.position - m_terrain.transform.position;

                    // Height scale is heightmap samples per world unit: a resolution of 513 over a
                    // terrain 1000 units wide gives 0.513 on x. The offset expresses this object's
                    // position relative to the terrain in those samples.
                    heightScale = new float2(m_terrain.terrainData.heightmapResolution / m_terrain.terrainData.size.x,
                        m_terrain.terrainData.heightmapResolution / m_terrain.terrainData.size.z);
                    offset = new float2(position.x * heightScale.x, position.z * heightScale.y);
                }

                // Grid cells per data texel: a size of 100 over a drawn texture 200 texels wide
                // gives 0.5.
                var dataTextureScale = new float2((float)m_size.x / drawnData.width, (float)m_size.y / drawnData.height);
                // m_dataTexture is passed as the last argument, the texture the combined data is
                // written into.
                SingletonScriptableObject<ComputeGeometrySettings>.Instance.CombineTextures(drawnData, dataTextureScale, heightTexture, offset, heightScale, m_dataTexture);
            }
            else
            {
                // Without baking the drawn data is used as-is and the unwritten render texture
                // made in ValidateData is destroyed.
                CoreUtils.Destroy(m_dataTexture);
                m_dataTexture = m_data.DrawnData;
            }
        }

        private void SetupMesh(Transform meshInstance, Mesh mesh, GrassQuad quad)
        {
            meshInstance.GetComponent<MeshFilter>().sharedMesh = mesh;

            var renderer = meshInstance.GetComponent<MeshRenderer>();
            var block = new MaterialPropertyBlock();
            // For the quad object itself, this is its local y after terrain placement; LOD
            // children sit at local zero, so they pass 0.
            block.SetFloat("_HeightOffset", meshInstance.localPosition.y);

            renderer.sharedMaterial = m_instanceMaterial;

            // Maps grid coordinates into texture space: a size of 100 gives 0.01 per cell, so the
            // whole grid spans 0 to 1.
            var textureScale = new Vector2((float)1 / m_size.x, (float)1 / m_size.y);
            block.SetVector("_DataTextureScale", textureScale);
            block.SetVector("_InstanceOffset", quad.Position);


            // Without a per-mesh material copy, the data texture has to be carried in the property
            // block instead.
            if (!Application.isPlaying || !SingletonScriptableObject<ComputeGeometrySettings>.Instance.OptimizeInstancing)
            {
                block.SetTexture("_DataTexture", m_dataTexture);
            }

            if (m_terrain != null)
            {
                var scale = m_terrain.terrainData.heightmapScale;
                if (!Application.isPlaying || !SingletonScriptableObject<ComputeGeometrySettings>.Instance.OptimizeInstancing)
                {
                    var heightTexture = m_terrain.terrainData.heightmapTexture;
                    block.SetTexture("_HeightTexture", heightTexture);
                }

                int resolution = m_terrain.terrainData.heightmapResolution;

                // x and z are 1 / (heightmapScale × resolution), and y is the terrain's vertical
                // scale. For example, a heightmap scale of 2 on x and a resolution of 513 give 1 /
                // 1026, about 0.000975.
                block.SetVector("_HeightScale", new Vector3(1.0f / scale.x / resolution, scale.y, 1.0f / scale.z / resolution));
                var position = base.transform.position - m_terrain.transform.position;
                block.SetVector("_HeightMapOffset", new Vector2(position.x, position.z));
            }
            else
            {
                // Zero scale and offset are set when there is no terrain, so that values from an
                // earlier block do not carry over.
                block.SetVector("_HeightScale", Vector4.zero);
                block.SetVector("_HeightMapOffset", Vector4.zero);
            }
            renderer.SetPropertyBlock(block);
            renderer.shadowCastingMode = m_shadowCastingMode;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Debug = UnityEngine.Debug;
using Mathf = UnityEngine.Mathf;

/// <summary>
/// ChunkNavMesh class is responsible for generating and updating NavMesh surfaces in chunks.
/// It divides a large area into smaller chunks, generates NavMesh for each chunk, and manages their updates asynchronously.
/// </summary>
[ExecuteAlways]
public class ChunkNavMesh : MonoBehaviour
{
    #region SerializedFields

    [SerializeField]
    private LayerMask m_includeLayers = -1;
    [SerializeField]
    private NavMeshCollectGeometry m_collectGeometry = NavMeshCollectGeometry.RenderMeshes;
    [SerializeField]
    private int m_agentTypeId = 0;
    [SerializeField]
    private Vector3 m_size = new Vector3(10, 10, 10);
    [SerializeField]
    private Vector3 m_center = new Vector3(0, 2, 0);
    [SerializeField]
    private Vector2 m_chunkSize = new Vector2(5, 5);
    [SerializeField]
    private bool m_overrideTileSize = false;
    [SerializeField]
    private int m_tileSize = 256;
    [SerializeField]
    private bool m_overrideVoxelSize = false;
    [SerializeField]
    private float m_voxelSize = 0;
    [SerializeField]
    private float m_minRegionArea = 2;
    [SerializeField]
    private int m_defaultArea = 0;
    [SerializeField]
    private bool m_buildHeightMesh = false;
    [SerializeField]
    private Vector2 m_distanceBetweenLinks = Vector2.one * 2;
    [SerializeField]
    private float m_linkWidth = 0.5f;
    [SerializeField]
    private int m_updateLinkBatchSize = UPDATE_LINK_BATCH_SIZE;

    [SerializeField]
    private List<NavMeshSurface> m_surfaces;
    /// <summary>
    /// 청크 정보
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<NavMeshSurface> Surfaces => m_surfaces;
    [SerializeField]
    private List<OffMeshLinksList> m_navMeshLinks;
    [SerializeField]
    private Vector2Int m_chunkCount;

    #endregion SerializedFields

    #region Fields

    /// <summary>
    /// Lower bound applied in OnValidate so link spacing stays above 1 and the per-chunk link count
    /// stays finite.
    /// </summary>
    private const float MIN_DISTANCE_BETWEEN_LINKS = 1f;
    private const float DEFAULT_OFF_MESH_LINK_LENGHT = 0.5f;
    /// <summary>
    /// At least two links per edge so the placement formula divides by a last index of 1 or more,
    /// never by zero.
    /// </summary>
    private const int MIN_LINK_COUNT = 2;

    private const int UPDATE_LINK_BATCH_SIZE = 20;

    private const HideFlags TEMP_GAMEOBJECTS_FLAGS = HideFlags.None;

    private const int MAX_CHUNK_COUNT = 1000;

    private bool m_isCoroutineActive;

    /// <summary>
    /// Surfaces already waiting in m_updateQueue, used so the same chunk is not queued twice.
    /// </summary>
    private HashSet<NavMeshSurface> m_updateSet = new HashSet<NavMeshSurface>();
    private Queue<(Vector2Int, NavMeshSurface)> m_updateQueue = new Queue<(Vector2Int, NavMeshSurface)>();

    /// <summary>
    /// Static, so IsBusy reports pending rebuilds across every ChunkNavMesh instance, not just this
    /// one.
    /// </summary>
    private static int m_activeUpdatesCount;

    #endregion Fields

    #region SerializedTypes

    [Serializable]
    private struct OffMeshLinksList
    {
        public List<NavMeshLink> List;
    }

    #endregion SerializedTypes

    #region Properties

    /// <summary>
    /// Size of the area covered by the ChunkNavMesh.
    /// </summary>
    public Vector3 Size => m_size;
    /// <summary>
    /// Center position of the ChunkNavMesh.
    /// </summary>
    public Vector3 Center => m_center;
    /// <summary>
    /// Indicates if the ChunkNavMesh is currently updating.
    /// </summary>
    public static bool IsBusy => m_activeUpdatesCount != 0;

    #endregion Properties

    #region Methods

    /// <summary>
    /// Unity lifecycle method called when the object becomes enabled and active.
    /// </summary>
    private void OnEnable()
    {
        if (!m_isCoroutineActive && m_updateQueue.Count > 0)
        {
            StartCoroutine(UpdateNavMeshesAsync());
        }
    }

    /// <summary>
    /// Unity lifecycle method called when the object becomes disabled. Deactivation stops the
    /// update coroutine before its own cleanup, so it is stopped and cleaned up here; the chunk it
    /// was building stays queued for OnEnable.
    /// </summary>
    private void OnDisable()
    {
        if (m_isCoroutineActive)
        {
            StopAllCoroutines();
            m_isCoroutineActive = false;
            m_activeUpdatesCount--;
        }
    }

    /// <summary>
    /// Updates the NavMesh surfaces within the ChunkNavMesh area.Divides the area into chunks and generates NavMeshes for each chunk.
    /// </summary>
    private void UpdateNavMeshSurfaces()
    {
        // Chunk counts round up, so a partial chunk at the far edge still gets a surface; for
        // example, a size of 11 by 10 with a chunk size of 5 by 5 gives 3 by 2 chunks.
        m_chunkCount = (m_size.ToVector2XZ() / m_chunkSize).CeilToInt();

        var tempSurfaces = new List<NavMeshSurface>(this.GetComponentsInChildren<NavMeshSurface>());
        m_surfaces = new List<NavMeshSurface>(m_chunkCount.x * m_chunkCount.y);

        m_navMeshLinks = new List<OffMeshLinksList>(m_chunkCount.x * m_chunkCount.y);

        for (int y = 0; y < m_chunkCount.y; ++y)
        {
            for (int x = 0; x < m_chunkCount.x; ++x)
            {
                NavMeshSurface navMeshSurface = null;

                // Existing child surfaces are reused from the end of the list before new objects
                // are created; any left over are destroyed after the loop.
                if (tempSurfaces != null && tempSurfaces.Count > 0)
                {
                    int lastIndex = tempSurfaces.Count - 1;
                    navMeshSurface = tempSurfaces[lastIndex];
                    tempSurfaces.RemoveAt(lastIndex);
                    navMeshSurface.gameObject.name = $"NavMeshChunk({x}, {y})";
                    navMeshSurface.gameObject.hideFlags = TEMP_GAMEOBJECTS_FLAGS;
                }
                else
                {
                    var gameObject = new GameObject($"NavMeshChunk({x}, {y})");
                    gameObject.transform.SetParent(transform);
                    gameObject.hideFlags = TEMP_GAMEOBJECTS_FLAGS;
                    navMeshSurface = gameObject.AddComponent<NavMeshSurface>();
                }

                // Surfaces are added row by row, so the index of (x, y) is x + m_chunkCount.x * y,
                // the same layout the lookups elsewhere rely on.
                m_surfaces.Add(navMeshSurface);
                m_navMeshLinks.Add(new OffMeshLinksList());

                SetupNavMeshSurface(new Vector2Int(x, y), navMeshSurface);
            }
        }

        foreach (var tempSurface in tempSurfaces)
        {
            tempSurface.gameObject.Destroy();
        }
        tempSurfaces.Clear();
    }

    /// <summary>
    /// Configures a NavMeshSurface with the specified parameters. Adjusts NavMeshSurface settings based on position, size, and other attributes.
    /// </summary>
    /// <param name="position">Position of the chunk in the ChunkNavMesh grid.</param>
    /// <param name="navMeshSurface">The NavMeshSurface instance to be configured.</param>
    private void SetupNavMeshSurface(Vector2Int position, NavMeshSurface navMeshSurface)
    {
        navMeshSurface.agentTypeID = m_agentTypeId;
        navMeshSurface.useGeometry = m_collectGeometry;

        navMeshSurface.collectObjects = CollectObjects.Volume;

        navMeshSurface.layerMask = m_includeLayers;

        navMeshSurface.overrideTileSize = m_overrideTileSize;
        navMeshSurface.overrideVoxelSize = m_overrideVoxelSize;

        navMeshSurface.tileSize = m_tileSize;
        navMeshSurface.voxelSize = m_voxelSize;
        navMeshSurface.minRegionArea = m_minRegionArea;

        float chunkWidth = m_chunkSize.x;
        float chunkHeight = m_chunkSize.y;

        // Chunk placement starts from the minimum XZ corner of the volume and adds half a chunk to
        // reach each chunk centre.
        Vector3 worldLeftButtonCorner = m_center - new Vector3(m_size.x, 0, m_size.z) * 0.5f;
        Vector3 chunkTransformLeftButtonCorner = new Vector3(
            position.x * chunkWidth, 0,
            position.y * chunkHeight);

        Vector3 chunkCenter = worldLeftButtonCorner + chunkTransformLeftButtonCorner +
            new Vector3(chunkWidth * 0.5f, 0, chunkHeight * 0.5f);

        navMeshSurface.transform.localPosition = chunkCenter;

        // The surface bounds are centred on its own transform, which was moved to the chunk centre
        // above.
        navMeshSurface.center = Vector3.zero;
        navMeshSurface.size = new Vector3(chunkWidth, m_size.y, chunkHeight);

        int chunkNavMeshIndex = position.x + m_chunkCount.x * position.y;

        // Link count per edge is the chunk side divided by the spacing, rounded up, with a floor
        // of MIN_LINK_COUNT; for example, 5 / 2 gives 3 links.
        int horizontalLinkCount = Mathf.Max(Mathf.CeilToInt(chunkWidth / m_distanceBetweenLinks.x), MIN_LINK_COUNT);
        int verticalLinkCount = Mathf.Max(Mathf.CeilToInt(chunkHeight / m_distanceBetweenLinks.y), MIN_LINK_COUNT);
        int horizontalLinkLastIndex = horizontalLinkCount - 1;
        int verticalLinkLastIndex = verticalLinkCount - 1;

        void SetupOffMeshLink(List<NavMeshLink> oldLinks, int x, int y, Vector3 direction)
        {
            NavMeshLink link = null;
            if (oldLinks.Count > 0)
            {
                int lastIndex = oldLinks.Count - 1;
                link = oldLinks[lastIndex];
                oldLinks.RemoveAt(lastIndex);

                link.gameObject.name = $"NavMeshLink ({x}, {y})";
                link.gameObject.hideFlags = TEMP_GAMEOBJECTS_FLAGS;
            }
            else
            {
                var linkGameObject = new GameObject($"NavMeshLink ({x}, {y})");
                link = linkGameObject.AddComponent<NavMeshLink>();
                linkGameObject.hideFlags = TEMP_GAMEOBJECTS_FLAGS;
                linkGameObject.transform.SetParent(navMeshSurface.transform);
            }

            // Spreads links evenly from -half to +half of the chunk side; with 3 links the offsets
            // are -0.5, 0 and 0.5 times the chunk width.
            float textureStartU = ((float)x / horizontalLinkLastIndex - 0.5f) * chunkWidth;
            float textureStartV = ((float)y / verticalLinkLastIndex - 0.5f) * chunkHeight;

            link.transform.localPosition = new Vector3(textureStartU, 0, textureStartV);

            Vector3 worldPosition = new Vector3(textureStartU, m_center.y + m_size.y * 0.5f, textureStartV)
                + navMeshSurface.transform.position;

            // Casts down from the top of the volume so the link height follows the ground under
            // it; with no hit, the height at the top of the volume is kept.
            if (Physics.Raycast(new Ray(worldPosition, Vector3.down), out var raycastHit, m_size.y, m_includeLayers))
            {
                worldPosition.y = raycastHit.point.y - navMeshSurface.transform.position.y;
            }

            float agentRadius = m_agentTypeId != -1 ? NavMesh.GetSettingsByID(m_agentTypeId).agentRadius : DEFAULT_OFF_MESH_LINK_LENGHT;

            // Link ends sit one agent radius on either side of the chunk edge, so they cross into
            // the neighbouring chunk.
            link.startPoint = -agentRadius * direction + Vector3.up * worldPosition.y;
            link.endPoint = agentRadius * direction + Vector3.up * worldPosition.y;

            link.width = m_linkWidth;

            link.agentTypeID = m_agentTypeId;
            link.area = m_defaultArea;
            m_navMeshLinks[chunkNavMeshIndex].List.Add(link);
        }

        // Replaces this chunk's link list before SetupOffMeshLink appends to it.
        m_navMeshLinks[chunkNavMeshIndex] = new OffMeshLinksList
        {
            List = new List<NavMeshLink>(horizontalLinkCount + verticalLinkCount),
        };

        List<NavMeshLink> oldLinks = new List<NavMeshLink>(navMeshSurface.GetComponentsInChildren<NavMeshLink>());

        // Links are placed only along the far edges (top row and right column), so each shared
        // edge between two chunks gets one set of links.
        for (int x = 0; x < horizontalLinkCount; x++)
        {
            SetupOffMeshLink(oldLinks, x, verticalLinkLastIndex, Vector3.forward);
        }

        for (int y = 0; y < verticalLinkCount; ++y)
        {
            SetupOffMeshLink(oldLinks, horizontalLinkLastIndex, y, Vector3.right);
        }

        foreach (var oldLink in oldLinks)
        {
            oldLink.gameObject.Destroy();
        }
        oldLinks.Clear();
    }

    /// <summary>
    /// Validates inspector parameters at runtime. Ensures that the values are within acceptable ranges for proper functionality.
    /// </summary>
    private void OnValidate()
    {
        // Clamps link spacing to at least MIN_DISTANCE_BETWEEN_LINKS to keep the link count
        // bounded.
        if (m_distanceBetweenLinks.x <= MIN_DISTANCE_BETWEEN_LINKS)
        {
            m_distanceBetweenLinks.x = MIN_DISTANCE_BETWEEN_LINKS;
        }

        if (m_distanceBetweenLinks.y <= MIN_DISTANCE_BETWEEN_LINKS)
        {
            m_distanceBetweenLinks.y = MIN_DISTANCE_BETWEEN_LINKS;
        }

        if (m_chunkSize.x < 2)
        {
            m_chunkSize.x = 2;
        }

        if (m_chunkSize.y < 2)
        {
            m_chunkSize.y = 2;
        }

        float chunkCount = m_size.x * m_size.z / (m_chunkSize.x * m_chunkSize.y);
        int tempHorizontalLinkCount = Mathf.Max(Mathf.CeilToInt(m_chunkSize.x / m_distanceBetweenLinks.x), MIN_LINK_COUNT);
        int tempVerticalLinkCount = Mathf.Max(Mathf.CeilToInt(m_chunkSize.y / m_distanceBetweenLinks.y), MIN_LINK_COUNT);

        // Caps the total number of links in the volume below 65535 by spreading the links further
        // apart.
        if ((tempHorizontalLinkCount + tempVerticalLinkCount) * chunkCount >= 65535)
        {
            Debug.LogError("Too many links. Increasing distance between links");
            tempHorizontalLinkCount = Mathf.FloorToInt(65535 / chunkCount * 0.5f);
            tempVerticalLinkCount = Mathf.FloorToInt(65535 / chunkCount * 0.5f);

            m_distanceBetweenLinks.x = m_chunkSize.x / tempHorizontalLinkCount;
            m_distanceBetweenLinks.y = m_chunkSize.y / tempVerticalLinkCount;
        }

        // Limits the volume to about MAX_CHUNK_COUNT chunks by shrinking it to a square grid of
        // about 31.6 by 31.6 chunks.
        if (chunkCount > MAX_CHUNK_COUNT)
        {
            Debug.LogError("Too many chunks for the specified volume. Limiting the volume size.");
            float chunkCountSqrt = Mathf.Sqrt(MAX_CHUNK_COUNT);
            m_size.x = m_chunkSize.x * chunkCountSqrt;
            m_size.z = m_chunkSize.y * chunkCountSqrt;
        }

        var settings = NavMesh.GetSettingsByID(m_agentTypeId);
        if (settings.agentTypeID != -1)
        {
            if (!m_overrideVoxelSize)
            {
                // Unless overridden, the voxel size is one third of the agent radius.
                m_voxelSize = settings.agentRadius / 3;
            }

            if (m_voxelSize < 0.01f)
            {
                m_voxelSize = 0.01f;
            }

            if (!m_overrideTileSize)
            {
                m_tileSize = 256;
            }

            if (m_tileSize < 16)
            {
                m_tileSize = 16;
            }

            if (m_tileSize > 1024)
            {
                m_tileSize = 1024;
            }

            if (m_minRegionArea < 0)
            {
                m_minRegionArea = 0;
            }
        }
    }

    /// <summary>
    /// Retrieves the NavMeshes within a specified rectangular area.
    /// </summary>
    /// <param name="rect">The rectangular area to search for NavMeshes.</param>
    /// <param name="surfaces">List to store the found NavMeshes and their corresponding indexes.</param>
    private void GetNavMeshesInArea(Rect rect, List<(Vector2Int, NavMeshSurface)> surfaces)
    {
        for (int y = 0; y < m_chunkCount.y; ++y)
        {
            for (int x = 0; x < m_chunkCount.x; ++x)
            {
                int index = x + y * m_chunkCount.x;
                NavMeshSurface surface = m_surfaces[index];
                var navMesh = surface.navMeshData;
                var sourceBounds = navMesh.sourceBounds;

                var min = navMesh.position.ToVector2XZ();
                var size = sourceBounds.size.ToVector2XZ();
                var extents = sourceBounds.extents.ToVector2XZ();

                // Chunk rectangle on XZ built from the navmesh data position and the source
                // bounds; it is tested inclusively, so a rectangle that only touches a chunk edge
                // still selects that chunk.
                var navMeshRect = new Rect(min - extents, size);
                if (navMeshRect.OverlapsInclusive(rect))
                {
                    surfaces.Add((new Vector2Int(x, y), surface));
                }
            }
        }
    }

    /// <summary>
    /// Enqueues a NavMesh update for the specified rectangular area.
    /// </summary>
    /// <param name="rect">The rectangular area for which NavMesh updates are to be enqueued.</param>
    public void EnqueueUpdate(Rect rect)
    {
        using (ListPool<(Vector2Int, NavMeshSurface)>.Get(out var surfaces))
        {
            GetNavMeshesInArea(rect, surfaces);

            foreach (var tuple in surfaces)
            {
                // Skips chunks already queued, so repeated events before a rebuild cause only one
                // rebuild per chunk.
                if (!m_updateSet.Contains(tuple.Item2))
                {
                    BuildNavMesh(tuple.Item1, tuple.Item2);
                }
            }
        }
    }

    /// <summary>
    /// Builds or updates a NavMesh surface.
    /// </summary>
    /// <param name="position">Position of the NavMesh surface.</param>
    /// <param name="surface">Reference to the NavMesh surface to be updated.</param>
    private void BuildNavMesh(Vector2Int position, NavMeshSurface surface)
    {
        // Both the set and the queue are updated together; the coroutine removes the surface from
        // the set when it dequeues it.
        m_updateSet.Add(surface);
        m_updateQueue.Enqueue((position, surface));

        // Only one coroutine runs at a time; a running loop picks up surfaces queued later because
        // it checks the queue count on each pass.
        if (!m_isCoroutineActive)
        {
            StartCoroutine(UpdateNavMeshesAsync());
        }
    }

    /// <summary>
    /// Builds NavMeshes for all surfaces.
    /// </summary>
    public void BuildNavMeshAll()
    {
        for (int y = 0; y < m_chunkCount.y; ++y)
        {
            for (int x = 0; x < m_chunkCount.x; ++x)
            {
                int index = x + y * m_chunkCount.x;
                NavMeshSurface surface = m_surfaces[index];
                BuildNavMesh(new Vector2Int(x, y), surface);
            }
        }
    }

    /// <summary>
    /// Coroutine responsible for asynchronously updating NavMeshes.
    /// </summary>
    /// <returns>IEnumerator for asynchronous NavMesh updating.</returns>
    private IEnumerator UpdateNavMeshesAsync()
    {
        m_isCoroutineActive = true;
        m_activeUpdatesCount++;
        for (bool firstRun = true; m_updateQueue.Count > 0; firstRun = false)
        {
            if (firstRun)
            {
                // Waits one frame before the first build so several requests made in the same
                // frame can gather in the queue.
                yield return null;
            }

            // Dequeued only when done, so a disable during the update leaves the chunk queued.
            (Vector2Int position, NavMeshSurface surface) = m_updateQueue.Peek();
            // Removed before the build starts, so a change made during the build queues this chunk
            // again.
            m_updateSet.Remove(surface);

            yield return surface.BuildNavMeshAsync().RunCoroutineIterator(OnNavMeshUpdateFinish);

            int chunkNavMeshIndex = position.x + position.y * m_chunkCount.x;

            List<NavMeshLink> navMeshLinks = m_navMeshLinks[chunkNavMeshIndex].List;
            // Link ends are snapped after the build, with a frame yield every
            // m_updateLinkBatchSize links to spread the work across frames.
            for (int i = 0; i < navMeshLinks.Count; i++)
            {
                if (i % m_updateLinkBatchSize == 0)
                {
                    yield return null;
                }
                UpdateLinkStartEndPoints(navMeshLinks[i]);
            }
            m_updateQueue.Dequeue();
        }
        m_activeUpdatesCount--;
        m_isCoroutineActive = false;
    }

    /// <summary>
    /// Updates the start and end points of a NavMeshLink based on its position.
    /// </summary>
    /// <param name="navMeshLink">Reference to the NavMeshLink to be updated.</param>
    private void UpdateLinkStartEndPoints(NavMeshLink navMeshLink)
    {
        Vector3 start = navMeshLink.startPoint + navMeshLink.transform.position;
        start = SamplePosition(start);
        navMeshLink.startPoint = start - navMeshLink.transform.position;
        Vector3 end = navMeshLink.endPoint + navMeshLink.transform.position;
        end = SamplePosition(end);
        navMeshLink.endPoint = end - navMeshLink.transform.position;
    }

    /// <summary>
    /// Adjusts the position of a point to ensure it falls within the navigable area.
    /// </summary>
    /// <param name="worldPosition">World position to be adjusted.</param>
    /// <returns>Adjusted position within the navigable area.</returns>
    private Vector3 SamplePosition(Vector3 worldPosition)
    {
        // Casts from above the top of the volume so the point lands on the highest ground below;
        // with no hit, that raised point is returned.
        worldPosition.y = this.transform.position.y + m_center.y + m_size.y;
        if (Physics.Raycast(new Ray(worldPosition, Vector3.down), out var raycastHit, m_size.y * 1.5f, m_includeLayers))
        {
            worldPosition = raycastHit.point;
        }
        return worldPosition;
    }

    /// <summary>
    /// Handles exceptions that occur during NavMesh updates.
    /// </summary>
    /// <param name="exception">Exception that occurred during the update.</param>
    private void OnNavMeshUpdateFinish(Exception exception)
    {
        // Called when the async build ends; only failures are logged.
        if (exception is null)
        {
            return;
        }

        Debug.LogException(exception);
    }

    #endregion Methods
}

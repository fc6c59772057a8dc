/*
 * Builds a grid of one-unit cells across this object's BoxCollider, marks each cell free or
 * blocked by overlap tests against the layer mask, then turns free interior cells that touch a
 * blocked cell into cover spaces. Calculate runs in Awake and must fill the move map and the width
 * and length before CalculateAvailableCover reads them. Callers pick a spot with GetBestCover,
 * then reserve it with Use and release it with Free. GetBestCover skips reserved spaces, and
 * Update draws them as debug rays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one cover cell: its world centre, the unit direction toward its blocking neighbours (zero
/// if they cancel out), its grid index and whether the blocker is low enough to duck behind.
/// </summary>
public class CoverSpace {
    private Vector3 m_position;
    private Vector3 m_direction;
    private Vector2Int m_index;
    private bool m_isDuckingCover;

    public Vector2Int GetIndex() {
        return m_index;
    }

    public (Vector3, Vector3) Get() {
        return (m_position, m_direction);
    }

    public bool IsDuckingCover() {
        return m_isDuckingCover;
    }

    public CoverSpace(Vector3 position, Vector3 direction, Vector2Int index, bool isDuckingCover) {
        m_position = position;
        m_direction = direction;
        m_index = index;
        m_isDuckingCover = isDuckingCover;
    }
}

[RequireComponent(typeof(BoxCollider))]
public class Cover : MonoBehaviour
{    
    /// <summary>
    /// Awake assigns this, so it is null before then, and with several instances the last one to
    /// wake wins.
    /// </summary>
    public static Cover Instance { get; private set; }
    [SerializeField] private float m_maxDuckHeight = 1.0f;
    
    /// <summary>
    /// A true entry means no collider on the layer mask overlaps that cell.
    /// </summary>
    private bool[,] m_moveMap;
    /// <summary>
    /// CoverSpace does not override equality, so membership is by reference to the instances stored
    /// in m_availableCovers.
    /// </summary>
    private HashSet<CoverSpace> m_usedCoverSpaces = new HashSet<CoverSpace>();
    private List<CoverSpace> m_availableCovers = new List<CoverSpace>();
    private Dictionary<Vector2Int, CoverSpace> m_coverSpacesMap = new Dictionary<Vector2Int, CoverSpace>();
    /// <summary>
    /// Cell counts along local X and Z, one cell per unit of collider size.
    /// </summary>
    private int m_width;
    private int m_length;
    
    [SerializeField] private LayerMask m_layerMask;
    
    

    public bool[,] GetMoveMap() {
        return m_moveMap;
    }

    public void Use(CoverSpace cover) {
        m_usedCoverSpaces.Add(cover);
    }

    public void Free(CoverSpace cover) {
        m_usedCoverSpaces.Remove(cover);
    }

    public List<CoverSpace> GetCoverSpaces() {
        return m_availableCovers;
    }

    public Dictionary<Vector2Int, CoverSpace> GetCoverSpacesMap() {
        return m_coverSpacesMap;
    }

    private void Start() {
        
    }

    private void Awake() {
        Instance = this;
        Calculate();
    }

    private void Update() {
        foreach (CoverSpace cover in m_usedCoverSpaces) {
            Debug.DrawRay(cover.Get().Item1, Vector3.up, Color.blue, 0.1f);
        }
    }

    public void Calculate() {
        var boxCollider = GetComponent<BoxCollider>();
        Vector3 halfSize = boxCollider.size;
        halfSize /= 2;
        // World-space corner at the collider's local minimum (center minus half size), rotated
        // into world space, so cell (0,0) starts there.
        Vector3 start = boxCollider.transform.position + boxCollider.transform.rotation * (boxCollider.center - halfSize);
        
        Vector3 dirX = transform.rotation * Vector3.right;
        Vector3 dirZ = transform.rotation * Vector3.forward;

        // Example: a size.x of 10.4 rounds to 10 cells.
        m_width = Mathf.RoundToInt(boxCollider.size.x);
        m_length = Mathf.RoundToInt(boxCollider.size.z);

        m_moveMap = new bool[m_width, m_length];
        
        for (int x = 0; x < m_width; x++) {
            for (int z = 0; z < m_length; z++) {
                // Each probe is a unit cube at the cell centre, offset half a cell on both axes.
                // Any overlapping collider on the mask blocks the cell.
                bool occupied =  Physics.OverlapBox(start + dirX * x + dirZ * z + dirX * 0.5f + dirZ * 0.5f, Vector3.one/2, transform.rotation, m_layerMask).Length > 0;
                m_moveMap[x, z] = !occupied;
            }
        }
     
        
        CalculateAvailableCover(start, dirX, dirZ);
    }

    private void CalculateAvailableCover(Vector3 start, Vector3 dirX, Vector3 dirZ) {
        m_availableCovers.Clear();
        m_coverSpacesMap.Clear();
        for (int x = 0; x < m_width; x++) {
            for (int z = 0; z < m_length; z++) {
                // Border cells are skipped so the neighbour lookups at x±1 and z±1 stay in range.
                // A grid under three cells on either axis yields no cover.
                if (x == 0 || z == 0 || x == m_width-1 || z == m_length-1) {
                    continue;
                }
                Vector3 pos = start + dirX * x + dirZ * z + dirX * 0.5f + dirZ * 0.5f;
                if (m_moveMap[x, z]) {
                    Vector3 coverDir = Vector3.zero;
                    bool found = false;
                    // Adds the offset of every blocked cell among the eight neighbours. Example:
                    // blocked at (x+1,z) and (x+1,z+1) gives 2·dirX + dirZ, about 0.89·dirX +
                    // 0.45·dirZ once normalized. Blocked cells on opposite sides cancel to zero.
                    for (int moveX = -1; moveX <= 1; moveX++) {
                        for (int moveZ = -1; moveZ <= 1; moveZ++) {
                            if (!m_moveMap[x + moveX, z + moveZ]) {
                                coverDir += moveX * dirX + moveZ * dirZ;
                                found = true;
                            }
                        }
                    }
                    if (!found) continue;

                    // Starts 10 units above the point one unit toward the blocker and sphere-casts
                    // 20 units down with radius 0.5 to find the blocking collider.
                    Ray ray = new Ray(pos + coverDir.normalized + new Vector3(0f, 10f, 0f), Vector3.down);
                    
                    bool duckingCover = false;
                    if (Physics.SphereCast(ray, 0.5f, out RaycastHit hit, 20f, m_layerMask)) {
                        // Compares the hit collider's full world-bounds height, not its height
                        // above the cell. A miss leaves the space as standing cover.
                        if (hit.collider.bounds.size.y <= m_maxDuckHeight) {
                            duckingCover = true;
                        }
                        
                        
                    }
                    
                    CoverSpace cover = new CoverSpace(pos, coverDir.normalized, new Vector2Int(x, z), duckingCover);
                    m_availableCovers.Add(cover);
                    m_coverSpacesMap.Add(cover.GetIndex(), cover);
                }
            }
        }
    }

    private void OnDrawGizmos() {
    }

    /// <summary>
    /// Keeps unreserved spaces whose nearest enemy is at least minimalDistance away and whose
    /// direction faces the averaged enemy direction with a dot above 0.4. It scores these and
    /// returns the highest score above zero, or null. Example: nearest enemy 20, distance to self
    /// 10, dot 0.8 scores 80 + 180 + 40 = 300. An empty enemy list gives a zero dot, so it returns
    /// null.
    /// </summary>
    public CoverSpace GetBestCover(Vector3 selfPosition, List<Transform> enemies, float minimalDistance) {
        CoverSpace bestCover = null;
        float bestValue = 0.0f;
        foreach (CoverSpace coverSpace in m_availableCovers) {
            if (m_usedCoverSpaces.Contains(coverSpace)) continue;
            
            var (pos, dir) = coverSpace.Get();
            float nearestEnemyDistance = float.MaxValue;
            Vector3 combinedEnemyDir = Vector3.zero;
            foreach (Transform enemy in enemies) {
                nearestEnemyDistance = Mathf.Min(nearestEnemyDistance, Vector3.Distance(enemy.position, pos));
                combinedEnemyDir += (enemy.position - pos).normalized;
            }

            if (nearestEnemyDistance < minimalDistance) continue;
            combinedEnemyDir = combinedEnemyDir.normalized;
            
            float dot = Vector3.Dot(combinedEnemyDir, dir);
            if (dot <= 0.4f) continue;
            
            float distanceToSelf = Vector3.Distance(selfPosition, pos);
            float value = 100f - nearestEnemyDistance + (200f - distanceToSelf * 2f) + 50 * dot;
            if (bestValue < value) {
                bestValue = value;
                bestCover = coverSpace;
            }
        }

        return bestCover;
    }


    /// <summary>
    /// Returns float.MaxValue when nothing is reserved.
    /// </summary>
    private float GetDistanceToUsed(Vector3 target) {
        float res = float.MaxValue;

        foreach (CoverSpace space in m_usedCoverSpaces) {
            res = Mathf.Min(Vector3.Distance(target, space.Get().Item1), res);
        }

        return res;
    }

    private void OnValidate() {
        
    }
}

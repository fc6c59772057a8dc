/*
 * Spawns one child cube per configured timeline set, then animates every cube each frame by each
 * of its timelines. Time comes from the fraction of the current cycle since Start. It is remapped
 * into the timeline's TimeFrom–TimeTo window and can be reshaped by a sine. Rotate, MoveInBoundary
 * and Scale change the cube's local transform. The spawned cubes keep references to the serialized
 * timeline lists, so the targets and flags that Update writes are stored on those same
 * configuration objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.HyperCube
{
    /// <summary>
    /// Spawn many cube with a same spawn lifetime
    /// </summary>
    class CubeBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Update only checks Sine, which reshapes the window fraction, and Ignore, which makes
        /// Scale ease by Value times deltaTime instead of by the fraction.
        /// </summary>
        public enum TimeFunction
        {
            Normal,
            Sine,
            Cosine,
            Ignore
        }

        /// <summary>
        /// Update switches on this for every timeline of every cube.
        /// </summary>
        public enum CubeTransformType
        {
            Move,

            /// <summary>
            /// Moves within a boundary towards a random point. 
            /// </summary>
            MoveInBoundary,
            Rotate,
            Scale,
            Skew,
            VertexShake
        }

        /// <summary>
        /// Cube spawning settings
        /// </summary>
        [SerializeField] Material[] m_materials;
        /// <summary>
        /// Used whenever a CubeTimelines entry leaves its prefab empty.
        /// </summary>
        [SerializeField] GameObject m_defaultCubePrefab;

        /// <summary>
        /// Seconds per cycle; Update divides by it, so it must not be zero.
        /// </summary>
        [SerializeField] private float cycleLength = 1f;
        /// <summary>
        /// Filled by SpawnCube during Start and walked by Update every frame.
        /// </summary>
        [SerializeField] private List<Cube> m_cubes;
        [SerializeField] private List<CubeTimelines> m_timeLines;
        /// <summary>
        /// Time.time captured in Start, the zero point of every cycle.
        /// </summary>
        [SerializeField] private float start;


        /// <summary>
        /// One cube is made per CubeTimelines entry, and every cube gets the same material array.
        /// </summary>
        void Start()
        {
            start = Time.time;
            for ( int i = 0; i < m_timeLines.Count; i++ )
            {
                var prefab =
                    m_timeLines[i].Prefab == null ? m_defaultCubePrefab : m_timeLines[i].Prefab;
                SpawnCube( m_timeLines[i].TimeLines, Instantiate( prefab ), m_materials );
            }
        }

        /// <summary>
        /// Runtime record of one spawned cube: its object, its mesh, a copy of the mesh's vertices
        /// taken at spawn, and the timelines that drive it.
        /// </summary>
        [System.Serializable]
        public class Cube
        {
            [SerializeField] private GameObject m_cube;
            [SerializeField] private Mesh m_mesh;
            [SerializeField] private List<Vector3> m_vertices;
            [SerializeField] private List<CubeTimeline> m_timeLines;

            public GameObject CubeGo
            {
                get => m_cube;
                set => m_cube = value;
            }

            public Mesh Mesh
            {
                get => m_mesh;
                set => m_mesh = value;
            }

            public List<Vector3> Vertices
            {
                get => m_vertices;
                set => m_vertices = value;
            }

            public List<CubeTimeline> TimeLines
            {
                get => m_timeLines;
                set => m_timeLines = value;
            }
        }


        /// <summary>
        /// Holds a timeline's settings together with the runtime state that Update overwrites:
        /// IsInstanced and PositionTarget.
        /// </summary>
        [System.Serializable]
        public class CubeTimeline
        {
            [SerializeField] private float m_timeFrom;
            /// <summary>
            /// The default window 0 to 1 spans the whole cycle; TimeTo must differ from TimeFrom,
            /// because Update divides by their difference.
            /// </summary>
            [SerializeField] private float m_timeTo = 1;
            [SerializeField] private TimeFunction m_timeFunction;
            [SerializeField] private CubeTransformType m_type;
            /// <summary>
            /// Easing speed: multiplied by deltaTime as the lerp factor for MoveInBoundary, and for
            /// Scale when TimeFunction is Ignore.
            /// </summary>
            [SerializeField] private float m_value;
            [SerializeField] private bool m_random;
            [SerializeField] private float m_valueRandomMin;
            [SerializeField] private float m_valueTarget;
            [SerializeField] private Vector3 m_vector;
            /// <summary>
            /// Per-axis lower bound used when picking single-axis move targets and random scale
            /// targets.
            /// </summary>
            [SerializeField] private Vector3 m_vectorRandomMin;
            /// <summary>
            /// Full extent per axis; GetPointInBoundary centres it on zero, and Scale also uses it
            /// as an offset.
            /// </summary>
            [SerializeField] private Vector3 m_boundarySize;
            /// <summary>
            /// Current goal of the animation: a local position for MoveInBoundary, a local scale
            /// for Scale.
            /// </summary>
            [SerializeField] private Vector3 m_positionTarget;
            [SerializeField] private bool m_isBoundarySingleAxisMovement;
            /// <summary>
            /// False until Update picks the first random target, which forces a pick on the first
            /// frame.
            /// </summary>
            [SerializeField] private bool m_isInstanced;

            public float TimeFrom
            {
                get => m_timeFrom;
                set => m_timeFrom = value;
            }

            public float TimeTo
            {
                get => m_timeTo;
                set => m_timeTo = value;
            }

            public TimeFunction TimeFunction
            {
                get => m_timeFunction;
                set => m_timeFunction = value;
            }

            public CubeTransformType Type
            {
                get => m_type;
                set => m_type = value;
            }

            public float Value
            {
                get => m_value;
                set => m_value = value;
            }

            public bool Random
            {
                get => m_random;
                set => m_random = value;
            }

            public float ValueRandomMin
            {
                get => m_valueRandomMin;
                set => m_valueRandomMin = value;
            }

            public float ValueTarget
            {
                get => m_valueTarget;
                set => m_valueTarget = value;
            }

            public Vector3 Vector
            {
                get => m_vector;
                set => m_vector = value;
            }

            public Vector3 VectorRandomMin
            {
                get => m_vectorRandomMin;
                set => m_vectorRandomMin = value;
            }

            public Vector3 BoundarySize
            {
                get => m_boundarySize;
                set => m_boundarySize = value;
            }

            public Vector3 PositionTarget
            {
                get => m_positionTarget;
                set => m_positionTarget = value;
            }

            public bool IsBoundarySingleAxisMovement
            {
                get => m_isBoundarySingleAxisMovement;
                set => m_isBoundarySingleAxisMovement = value;
            }

            public bool IsInstanced
            {
                get => m_isInstanced;
                set => m_isInstanced = value;
            }
        }

        /// <summary>
        /// Each entry becomes exactly one spawned cube; an empty prefab falls back to the default.
        /// </summary>
        [System.Serializable]
        public class CubeTimelines
        {
            [SerializeField] private List<CubeTimeline> m_timeLines;
            [SerializeField] private GameObject m_prefab;

            public List<CubeTimeline> TimeLines
            {
                get => m_timeLines;
                set => m_timeLines = value;
            }

            public GameObject Prefab
            {
                get => m_prefab;
                set => m_prefab = value;
            }
        }

        /// <summary>
        /// The prefab root needs a Renderer and a MeshFilter. Reading MeshFilter.mesh gives this
        /// object its own mesh instance, and its vertices are copied into a new list.
        /// </summary>
        void SpawnCube( List<CubeTimeline> timeLine, GameObject cubeObject, Material[] materials )
        {
            cubeObject.transform.SetParent( transform );
            cubeObject.transform.localPosition = Vector3.zero;
            cubeObject.transform.localRotation = Quaternion.identity;
            cubeObject.GetComponent<Renderer>().materials = materials;
            Mesh mesh = cubeObject.GetComponent<MeshFilter>().mesh;
            List<Vector3> vertices = new List<Vector3>();
            mesh.GetVertices( vertices );

            // The timeline list is stored by reference, not copied, so state written during Update
            // lands in the serialized entries.
            var cube = new Cube {CubeGo = cubeObject, Mesh = mesh, Vertices = vertices, TimeLines = timeLine};

            m_cubes.Add( cube );
        }


        void Update()
        {
            for ( int j = 0; j < m_cubes.Count; j++ )
            {
                for ( int i = 0; i < m_cubes[j].TimeLines.Count; i++ )
                {
                    // Fraction of the current cycle in [0, 1): with cycleLength 2 and 5 s elapsed,
                    // 2.5 - 2 = 0.5.
                    var currentLength = Mathf.Abs((Time.time - start) / cycleLength -
                        (int)((Time.time - start) / cycleLength));

                    // Before TimeFrom the fraction is 0. Example: TimeFrom 0.2, TimeTo 0.6 and
                    // fraction 0.4 give 0.2 / 0.4 = 0.5; fraction 0.8 gives 1.5, which is clamped
                    // to 1.
                    if ( currentLength - m_cubes[j].TimeLines[i].TimeFrom < 0 )
                    {
                        currentLength = 0;
                    }
                    else
                    {
                        // Remaps the fraction so TimeFrom becomes 0. The result is divided by
                        // the window length and clamped to [0, 1].
                        currentLength = Mathf.Clamp01( ( currentLength - m_cubes[j].TimeLines[i].TimeFrom ) /
                                        ( m_cubes[j].TimeLines[i].TimeTo - m_cubes[j].TimeLines[i].TimeFrom ) );
                    }

                    if ( m_cubes[j].TimeLines[i].TimeFunction == TimeFunction.Sine )
                    {
                        // Mathf.Sin works in radians, so multiplying by 360 makes the sine repeat
                        // many times across the window; the result is shifted from [-1, 1] into
                        // [0, 1], so 0 maps to 0.5.
                        currentLength = ( Mathf.Sin( currentLength * 360 ) + 1 ) * 0.5f;
                    }

                    switch ( m_cubes[j].TimeLines[i].Type )
                    {
                        case CubeTransformType.Rotate:
                            // Each frame post-multiplies a small rotation, so Vector acts as
                            // degrees per second around local axes, scaled by the fraction. A
                            // fraction of 0 stops the rotation.
                            m_cubes[j].CubeGo.transform.localRotation = m_cubes[j].CubeGo.transform.localRotation *
                                                                        ( Quaternion.Euler(
                                                                            m_cubes[j].TimeLines[i].Vector *
                                                                            currentLength * Time.deltaTime ) );
                            break;
                        case CubeTransformType.MoveInBoundary:
                            // A new target is picked on the first frame, and again once the cube
                            // is within 0.05 units of the current target.
                            if ( !m_cubes[j].TimeLines[i].IsInstanced ||
                                 Vector3.Distance( m_cubes[j].CubeGo.transform.localPosition,
                                                   m_cubes[j].TimeLines[i].PositionTarget ) < 0.05f )
                            {
                                m_cubes[j].TimeLines[i].IsInstanced = true;
                                if ( m_cubes[j].TimeLines[i].IsBoundarySingleAxisMovement )
                                {
                                    // The integer Range(0, 3) yields 0, 1 or 2. Only that axis of
                                    // the previous target changes; it is drawn between the min and
                                    // the size, and Range(0, 2) == 0 flips its sign half the time.
                                    var boundaryAxis = UnityEngine.Random.Range( 0, 3 );
                                    var posit = m_cubes[j].TimeLines[i].PositionTarget;
                                    posit[boundaryAxis] =
                                        UnityEngine.Random.Range( m_cubes[j].TimeLines[i].VectorRandomMin[boundaryAxis],
                                                                  m_cubes[j].TimeLines[i].BoundarySize[boundaryAxis] );

                                    if ( UnityEngine.Random.Range( 0, 2 ) == 0 )
                                    {
                                        posit[boundaryAxis] *= -1;
                                    }

                                    m_cubes[j].TimeLines[i].PositionTarget = posit;
                                }
                                else
                                {
                                    // Otherwise all three axes are redrawn, centred on the
                                    // parent's origin.
                                    m_cubes[j].TimeLines[i].PositionTarget =
                                        GetPointInBoundary( m_cubes[j].TimeLines[i].BoundarySize );
                                }
                            }

                            // Moves a fixed share of the remaining distance each frame, ignoring
                            // the fraction. With Value 2 and deltaTime 0.016, the cube covers 3.2%
                            // of the gap per frame; Lerp clamps the factor at 1, which snaps the
                            // cube to the target.
                            m_cubes[j].CubeGo.transform.localPosition = Vector3.Lerp(
                                                                            m_cubes[j].CubeGo.transform.localPosition,
                                                                            m_cubes[j].TimeLines[i].PositionTarget,
                                                                            m_cubes[j].TimeLines[i].Value *
                                                                            Time.deltaTime );
                            break;
                        case CubeTransformType.Scale:
                            // The random target is GetPointInBoundary(size, min) + size, so each
                            // axis lands in [min + size/2, 1.5 × size]; size 1 and min 0 give
                            // [0.5, 1.5].
                            if ( m_cubes[j].TimeLines[i].Random )
                            {
                                if ( !m_cubes[j].TimeLines[i].IsInstanced ||
                                     Vector3.Distance( m_cubes[j].CubeGo.transform.localScale,
                                                       m_cubes[j].TimeLines[i].PositionTarget ) < 0.05f )
                                {
                                    m_cubes[j].TimeLines[i].IsInstanced = true;
                                    m_cubes[j].TimeLines[i].PositionTarget =
                                        GetPointInBoundary( m_cubes[j].TimeLines[i].BoundarySize,
                                                            m_cubes[j].TimeLines[i].VectorRandomMin ) +
                                        m_cubes[j].TimeLines[i].BoundarySize;
                                }
                            }

                            // Lerps from the current scale by the eased fraction, so a fraction of
                            // 1 snaps the scale to the target and 0 leaves it unchanged. When
                            // Random is off, the target is whatever PositionTarget holds.
                            if ( m_cubes[j].TimeLines[i].TimeFunction != TimeFunction.Ignore )
                            {
                                m_cubes[j].CubeGo.transform.localScale = Vector3.Lerp(
                                    m_cubes[j].CubeGo.transform.localScale,
                                    m_cubes[j].TimeLines[i].PositionTarget, currentLength );
                            }
                            else
                            {
                                m_cubes[j].CubeGo.transform.localScale = Vector3.Lerp(
                                    m_cubes[j].CubeGo.transform.localScale,
                                    m_cubes[j].TimeLines[i].PositionTarget,
                                    m_cubes[j].TimeLines[i].Value * Time.deltaTime );
                            }

                            break;
                        case CubeTransformType.Skew:
                            break;
                        case CubeTransformType.VertexShake:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Each axis is drawn from [-b/2, b/2]; a boundary x of 4 gives x in [-2, 2].
        /// </summary>
        private Vector3 GetPointInBoundary( Vector3 boundary )
        {
            var randX = UnityEngine.Random.Range( 0, boundary.x ) - boundary.x * 0.5f;
            var randY = UnityEngine.Random.Range( 0, boundary.y ) - boundary.y * 0.5f;
            var randZ = UnityEngine.Random.Range( 0, boundary.z ) - boundary.z * 0.5f;
            return new Vector3( randX, randY, randZ );
        }

        /// <summary>
        /// Each axis is drawn from [min - b/2, b/2]; with b 4 and min 1, x falls in [-1, 2].
        /// </summary>
        private Vector3 GetPointInBoundary( Vector3 boundary, Vector3 min )
        {
            var randX = UnityEngine.Random.Range( min.x, boundary.x ) - boundary.x * 0.5f;
            var randY = UnityEngine.Random.Range( min.y, boundary.y ) - boundary.y * 0.5f;
            var randZ = UnityEngine.Random.Range( min.z, boundary.z ) - boundary.z * 0.5f;
            return new Vector3( randX, randY, randZ );
        }
    }
}

/*
 * Start walks forward from the object in steps of the spacing and raycasts down up to 10 units at
 * each step, queuing every hit. Update then spawns the prefab at the oldest queued point, one per
 * delay, with this object's yaw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Utility
{
    public class LineCastSpawn : MonoBehaviour
    {
        [SerializeField] private GameObject m_prefab;
        [SerializeField] private int m_amount;
        [SerializeField] private float m_distanceBetweenSpawns;

        [SerializeField] private float m_delayBetweenSpawns;
        [SerializeField] private List<Vector3> m_positions;
        [SerializeField] private float m_lastSpawn;
        [SerializeField] private LayerMask m_layerMask;

        private void Start()
        {
            var start = transform.position;
            for ( int i = 0; i < m_amount; i++ )
            {
                // The first step is taken before the first raycast, so nothing spawns at the
                // starting position.
                start += ( transform.forward * m_distanceBetweenSpawns );

                if ( Physics.Raycast( start, Vector3.down, out RaycastHit hit, 10f, m_layerMask ) )
                {
                    m_positions.Add( hit.point );
                }
            }

            // Start sets this a full delay ahead, so the first spawn waits more than twice the
            // delay: with a delay of 1, the first spawn comes after 2 s.
            m_lastSpawn = Time.time + m_delayBetweenSpawns;
        }

        private void Update()
        {
            if ( m_positions.Count > 0 && Time.time - m_lastSpawn > m_delayBetweenSpawns )
            {
                m_lastSpawn = Time.time;
                Instantiate( m_prefab, m_positions[0], Quaternion.Euler( 0, transform.rotation.eulerAngles.y, 0 ) );
                m_positions.RemoveAt( 0 );
            }
        }
    }
}

/*
 * Each frame rotates and moves this object at constant per-second rates set per axis.
 */
using UnityEngine;

namespace Oblelin.Game.Utility
{
    public class Turn_Move : MonoBehaviour
    {
        [SerializeField] private float m_TurnX;
        [SerializeField] private float m_TurnY;
        [SerializeField] private float m_TurnZ;
        [SerializeField] private float m_MoveX;
        [SerializeField] private float m_MoveY;
        [SerializeField] private float m_MoveZ;
        [SerializeField] private bool m_isWorld;

        void Update()
        {
            // Space.World uses the global axes for both rotation and movement; Space.Self uses the
            // object's own axes, so its movement follows its own rotation.
            if ( m_isWorld )
            {
                transform.Rotate( m_TurnX * Time.deltaTime, m_TurnY * Time.deltaTime, m_TurnZ * Time.deltaTime,
                                  Space.World );
                transform.Translate( m_MoveX * Time.deltaTime, m_MoveY * Time.deltaTime, m_MoveZ * Time.deltaTime,
                                     Space.World );
            }
            else
            {
                transform.Rotate( m_TurnX * Time.deltaTime, m_TurnY * Time.deltaTime, m_TurnZ * Time.deltaTime,
                                  Space.Self );
                transform.Translate( m_MoveX * Time.deltaTime, m_MoveY * Time.deltaTime, m_MoveZ * Time.deltaTime,
                                     Space.Self );
            }
        }
    }
}

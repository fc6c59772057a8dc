/*
 * Each LateUpdate spins the assigned object around its local Y axis by m_speed degrees per second,
 * scaled by frame time.
 */
namespace Oblelin.Game.WorldMap
{
    using UnityEngine;

    public class PlanetRotation : MonoBehaviour
    {

        [SerializeField]
        private GameObject m_planet;
        
        [SerializeField]
        private float m_speed;

        private void LateUpdate()
        {
            m_planet.transform.Rotate(new Vector3(0, m_speed * Time.deltaTime, 0));
        }
    }
}

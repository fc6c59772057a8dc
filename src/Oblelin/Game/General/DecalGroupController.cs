/*
 * Forwards one Resize call to every listed decal controller so the whole group scales from the
 * same size.
 */
using UnityEngine;

namespace Oblelin.Game.General
{
    public class DecalGroupController : MonoBehaviour
    {
        [SerializeField]
        private DecalController[] m_decals;

        public void Resize(Vector2 size)
        {
            foreach(DecalController controller in m_decals)
            {
                controller.Resize(size);
            }
        }
    }
}

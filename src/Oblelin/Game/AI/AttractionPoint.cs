/*
 * Scene point that one owner at a time can claim, tagged with an attraction type and registered
 * with AttractionPointManager at Start. Occupy does nothing while the point is busy. Release only
 * succeeds for the current owner, or for any caller if the stored owner is null.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AttractionPoint : MonoBehaviour
    {
        [SerializeField] private AttractionTypeBitMask m_attractionType;
        
        private bool m_busy;
        private GameObject m_owner;
        
        public void Occupy(GameObject owner)
        {
            if (m_busy)
            {
                return;
            }
            m_busy = true;
            m_owner = owner;
        }

        public void Release(GameObject owner)
        {
            if (!m_busy || (m_owner != null && owner != m_owner))
            {
                return;
            }
            
            m_busy = false;
            m_owner = null;
        }

        public bool Busy => m_busy;
        public AttractionTypeBitMask AttractionType => m_attractionType;

        private void Start()
        {
            MonoSingleton<AttractionPointManager>.Instance.AddAttractionPoint(this);
        }
    }
}

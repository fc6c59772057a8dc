/*
 * Picks and orients one of five wall or path pieces for a tile from which of its four sides have a
 * matching neighbour. Callers set the side flags and then call Validate, which hides every piece
 * and shows the one matching the neighbour count, turned about Y. Init stores the entity and
 * attaches this controller as a managed component, so ECS code can find it.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    public class TileableBuildingController : MonoBehaviour, IEntityRefHandler
    {
        [SerializeField] private GameObject m_base;
        [SerializeField] private GameObject m_deadEnd;
        [SerializeField] private GameObject m_corner;
        [SerializeField] private GameObject m_tCross;
        [SerializeField] private GameObject m_cross;

        /// <summary>
        /// Side flags stay unchanged until they are set again; Validate reads them only when it is
        /// called.
        /// </summary>
        [SerializeField] private bool hasLeft;
        [SerializeField] private bool hasRight;
        [SerializeField] private bool hasTop;
        [SerializeField] private bool hasBottom;
        
        private Entity m_entity;
        
        public bool HasLeft { get => hasLeft; set => hasLeft = value; }
        public bool HasRight { get => hasRight; set => hasRight = value; }
        public bool HasTop { get => hasTop; set => hasTop = value; }
        public bool HasBottom { get => hasBottom; set => hasBottom = value; }
        
        /// <summary>
        /// The five pieces are hidden first, so that only the piece chosen below ends up visible.
        /// </summary>
        public void Validate()
        {
            m_base.SetActive(false);
            m_deadEnd.SetActive(false);
            m_corner.SetActive(false);
            m_tCross.SetActive(false);
            m_cross.SetActive(false);

            if (NeighboursCount == 4)
            {
                m_cross.SetActive(true);
                m_cross.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (NeighboursCount == 3)
            {
                m_tCross.SetActive(true);
                
                // With three neighbours exactly one of these four tests matches, so the T-piece
                // always gets a rotation. For example, a missing top side gives 180.
                if (hasLeft && hasRight && hasTop) m_tCross.transform.localEulerAngles = new Vector3(0, 0, 0);
                else if (hasLeft && hasRight && hasBottom) m_tCross.transform.localEulerAngles = new Vector3(0, 180, 0);
                else if (hasLeft && hasTop && hasBottom) m_tCross.transform.localEulerAngles = new Vector3(0, 270, 0);
                else if (hasRight && hasTop && hasBottom) m_tCross.transform.localEulerAngles = new Vector3(0, 90, 0);
            }
            else if (NeighboursCount == 2)
            {
                // Two opposite sides make a straight piece. It stays at 0 for left and right, or
                // turns 90 for top and bottom.
                if ((hasLeft && hasRight) || (hasTop && hasBottom))
                {
                    m_base.SetActive(true);
                    m_base.transform.localEulerAngles = hasLeft ? new Vector3(0, 0, 0) : new Vector3(0, 90, 0);
                }
                else
                {
                    m_corner.SetActive(true);
                    // Two sides next to each other make a corner. For example, left and top turn
                    // it 270, and right and top leave it at 0.
                    if (hasLeft && hasTop) m_corner.transform.localEulerAngles = new Vector3(0, 270, 0);
                    else if (hasLeft && hasBottom) m_corner.transform.localEulerAngles = new Vector3(0, 180, 0);
                    else if (hasRight && hasBottom) m_corner.transform.localEulerAngles = new Vector3(0, 90, 0);
                    else if (hasRight && hasTop) m_corner.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
            }
            else if (NeighboursCount == 1)
            {
                m_deadEnd.SetActive(true);
                // A dead end is turned by its only neighbour: left gives 180, right 0, top 270 and
                // bottom 90.
                if (hasLeft) m_deadEnd.transform.localEulerAngles = new Vector3(0, 180, 0);
                else if (hasRight) m_deadEnd.transform.localEulerAngles = new Vector3(0, 0, 0);
                else if (hasTop) m_deadEnd.transform.localEulerAngles = new Vector3(0, 270, 0);
                else if (hasBottom) m_deadEnd.transform.localEulerAngles = new Vector3(0, 90, 0);
            }
            else
            {
                // With no neighbours, the straight base piece is shown unturned.
                m_base.SetActive(true);
                m_base.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        int BoolToInt(bool value)
        {
            if (value) return 1;
            else return 0;
        }

        /// <summary>
        /// Counts the set side flags, from 0 to 4, to choose the branch in Validate.
        /// </summary>
        int NeighboursCount => BoolToInt(hasLeft) + BoolToInt(hasRight) + BoolToInt(hasTop) + BoolToInt(hasBottom);

        public void Init(EntityManager entityManager, Entity entity)
        {
            this.m_entity = entity;
            entityManager.AddComponentObject(entity, this);
        }
    }
}

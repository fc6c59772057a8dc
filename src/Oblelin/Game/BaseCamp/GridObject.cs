/*
 * Shows a grid of child cells over the tiles a building entity occupies, and moves it every frame
 * to the occupied rect's minimum corner; Setup must run before Update.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.General.Building;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp {
    public class GridObject : MonoBehaviour
    {
        [SerializeField] private Vector2Int m_size;
        private GridCellObject[] m_cells;
        private Entity m_entity;
        private void Awake()
        {
            m_cells = GetComponentsInChildren<GridCellObject>();
            for (int i = 0; i < m_cells.Length; i++)
            {
                m_cells[i].gameObject.SetActive(false);
            }
        }

        public void Setup(Entity building)
        {
            m_entity = building;   
        }

        void Update()
        {
            RectInt size = ECS.Get<CalculatedOccupiedTilesComponent>(m_entity).Value;
            Vector3 offset = new Vector3(size.xMin, 0, size.yMin);
            transform.position = offset;
            for (int y = 0; y < m_size.y; y++)
            {
                for (int x = 0; x < m_size.x; x++)
                {
                    // Cells are looked up row by row, so the children must be in that order and
                    // number at least m_size.x times m_size.y. One cell covers four tiles per
                    // axis: an 8 by 12 rect shows the first 2 by 3 cells.
                    int index = x + y * m_size.x;
                    bool active = x < size.width/4 && y < size.height/4;
                    m_cells[index].gameObject.SetActive(active);
                }
            }
        }
    }
}

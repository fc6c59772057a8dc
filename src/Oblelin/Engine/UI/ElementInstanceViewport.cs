/*
 * Keeps UI element instances only for the grid cells inside a visible rectangle. SetViewport holds
 * one ElementInstanceLinkedList per visible row, or per column when vertical after the axes are
 * swapped, each built with the factory passed to the constructor. When the new view overlaps the
 * stored m_view, rows that left the view are dropped from either end and rows that entered are
 * added. Otherwise everything is cleared and rebuilt. Enumeration walks the stored rows in list
 * order and yields each (index, element) pair they hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class ElementInstanceViewport : IEnumerable<(int index, IUIElementInstance element)>
    {
        public ElementInstanceViewport( Func<int, IUIElementInstance> create )
        {
            m_create = create;
        }


        public void SetViewport( RectInt view, Vector2Int gridSize, bool vertical, int itemCount )
        {
            // A change of grid size or orientation changes which item indices each row covers, so
            // every cached row is discarded.
            if ( m_gridSize != gridSize )
            {
                Clear();
                m_gridSize = gridSize;
            }

            if ( m_vertical != vertical )
            {
                Clear();
                m_vertical = vertical;
            }

            if ( m_vertical )
            {
                // In vertical mode x/y and width/height are swapped, so the rest of the method
                // always treats rows as running along y. A view at (x 1, y 4, w 3, h 2) becomes (x
                // 4, y 1, w 2, h 3).
                view     = new RectInt( view.y, view.x, view.height, view.width );
                gridSize = new Vector2Int( gridSize.y, gridSize.x );
            }

            if ( !view.Overlaps( m_view ) )
            {
                Clear();

                // add the new range
                for ( var i = view.y; i < view.y + view.height; i++ )
                {
                    var range = new ElementInstanceLinkedList( m_create );

                    // Row i starts at item i * row length + view.x. The second value is the
                    // smaller of the view width and the items left. With row length 5, view.x 1,
                    // width 3 and itemCount 12, row 2 starts at 11 and gets min(3, 1) = 1. The
                    // value is zero or below once from reaches itemCount.
                    var from = ( i * gridSize.x ) + view.x;
                    var to   = Mathf.Min( view.width, itemCount - from );

                    range.SetRange( from, to );

                    m_ranges.AddLast( range );
                }
            }
            else
            {
                // Walks the union of the old and new row spans. Rows found only in the old span
                // are removed from the end they sit at, rows found only in the new span are
                // created, and rows in both spans are left untouched.
                for ( var i = Mathf.Min( view.y, m_view.y ); i < Mathf.Max( view.y + view.height, m_view.y + m_view.height ); i++ )
                {
                    if ( m_view.y <= i && i < m_view.y + m_view.height )
                    {
                        if ( i < view.y )
                        {
                            // negative difference, so remove top columns until equal
                            var instance = m_ranges.First.Value;
                            instance.Clear();
                            m_ranges.RemoveFirst();
                        }
                        else if ( i >= view.y + view.height )
                        {
                            // positive difference, remove right columns until equal
                            var instance = m_ranges.Last.Value;
                            instance.Clear();
                            m_ranges.RemoveLast();
                        }
                    }
                    else
                    {
                        if ( view.y <= i && i < view.y + view.height )
                        {
                            // add the new range
                            var range = new ElementInstanceLinkedList( m_create );

                            var from = ( i * gridSize.x ) + view.x;
                            var to   = Mathf.Min( view.width, itemCount - from );

                            range.SetRange( from, to );

                            // Rows above the old span are added at the front of m_ranges and rows
                            // below it at the back.
                            if ( i < m_view.y )
                            {
                                m_ranges.AddFirst( range );
                            }
                            else
                            {
                                m_ranges.AddLast( range );
                            }
                        }
                    }
                }
            }
        }


        public void Clear()
        {
            // Each row's instances are cleared before its node is removed, so no element outlives
            // its row.
            while ( m_ranges.First != null )
            {
                m_ranges.First.Value.Clear();
                m_ranges.RemoveFirst();
            }

            m_view = default;
        }

        private Func<int, IUIElementInstance> m_create;

        private bool         m_vertical;
        private Vector2Int   m_gridSize;
        private LinkedList<ElementInstanceLinkedList> m_ranges = new();
        private RectInt      m_view = new( 0, 0, 0, 0 );

        public IEnumerator<(int index, IUIElementInstance element)> GetEnumerator()
        {
            foreach ( var range in m_ranges )
            {
                foreach ( var item in range )
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Places the active children of this RectTransform on a circle. Each active child's angle is its
 * rank among active children minus NormalizedOffset, times the spacing in degrees, plus the angle
 * offset; the child is then set at the radius along that angle. Unity's layout rebuild calls
 * SetLayoutHorizontal and SetLayoutVertical. Changing NormalizedOffset or the child list marks the
 * layout dirty, and that mark is delayed one frame if a rebuild is already in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class CircleLayoutGroup : UIBehaviour, ILayoutGroup, ILayoutController
    {
        [SerializeField]
        private float m_radius = 30;

        [SerializeField]
        private float m_spacing = 30;

        [SerializeField]
        private float m_angleOffset = 0;

        private float m_normalizedOffset;

        public float NormalizedOffset
        {
            get => m_normalizedOffset;
            set => SetProperty( ref m_normalizedOffset, value );
        }

        /// <summary>
        /// Both axis passes run the same placement, because the circle sets x and y together.
        /// </summary>
        public void SetLayoutHorizontal()
        {
            UpdatePositions();
        }

        public void SetLayoutVertical()
        {
            UpdatePositions();
        }

        private void UpdatePositions()
        {
            var childCount  = transform.childCount;
            var currentItem = 0;

            for ( var i = 0; i < childCount; i++ )
            {
                var child = transform.GetChild( i );

                if ( child.gameObject.activeSelf )
                {
                    // Example: with spacing 30, angle offset 0 and NormalizedOffset 1, the second
                    // active child gets (1 - 1) * 30 = 0 degrees and lands at (radius, 0), and the
                    // first gets -30 degrees. Inactive children get no slot and do not shift the
                    // count.
                    var angle      = ( currentItem - m_normalizedOffset ) * Mathf.Deg2Rad * m_spacing + m_angleOffset * Mathf.Deg2Rad;
                    var localPos   = new Vector2( Mathf.Cos( angle ), Mathf.Sin( angle ) ) * m_radius;
                    child.localPosition = localPos;

                    currentItem++;
                }
            }
        }

        private void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        protected void SetProperty<T>( ref T currentValue, T newValue )
        {
            // Skips the rebuild when the value is unchanged. For floats this is exact equality, so
            // any tiny difference still marks the layout dirty.
            if ( ( currentValue == null && newValue == null ) || ( currentValue != null && currentValue.Equals( newValue ) ) )
                return;
            currentValue = newValue;
            SetDirty();
        }

        private void SetDirty()
        {
            // While the component is inactive nothing is marked, so positions only update on a
            // later rebuild.
            if ( !IsActive() )
                return;

            // A mark requested during a layout rebuild is postponed by DelayedSetDirty until the
            // next frame, so it lands on a following rebuild.
            if ( !CanvasUpdateRegistry.IsRebuildingLayout() )
            {
                LayoutRebuilder.MarkLayoutForRebuild( (RectTransform)transform );
            }
            else
            {
                StartCoroutine( DelayedSetDirty( (RectTransform)transform ) );
            }
        }

        private IEnumerator DelayedSetDirty( RectTransform rectTransform )
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild( rectTransform );
        }
    }
}

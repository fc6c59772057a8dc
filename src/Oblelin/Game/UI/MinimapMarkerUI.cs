/*
 * Places one widget on the minimap, following either a world transform or a fixed world point set
 * by Setup. Each LateUpdate it converts that point to a minimap position and may rotate the widget
 * with the target's yaw. It dispatches the InMap UI event whenever the point's validity changes.
 */
using Oblelin.Engine.UI;
using System;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class MinimapMarkerUI : UIWidget, IUICustomEventProvider
    {
        [SerializeField] private MinimapUI m_minimap = null;
        [SerializeField] private bool m_clampPosition = false;
        [SerializeField] private float m_offset = 0f;
        [SerializeField] private bool m_allowRotation = false;
        [SerializeField] private float m_rotationOffset = 0f;
        
        private RectTransform m_rectTransform = null;

        private enum State
        {
            /// <summary>
            /// A single bit flag; AdditionalEvents exposes this enum so the dispatcher knows the
            /// custom event.
            /// </summary>
            InMap = 0b00000000000100000000000000000000,
        }
        
        private enum Type
        {
            None,
            TransformFollow,
            StaticPosition,
        }

        private Type m_followType = Type.None;

        private Transform m_worldTarget = null;
        private Vector3 m_staticPosition;

        public System.Type AdditionalEvents => typeof(State);

        /// <summary>
        /// Each Setup overload switches the mode, so the latest call wins.
        /// </summary>
        public void Setup(Transform target)
        {
            m_followType = Type.TransformFollow;
            m_worldTarget = target;
        }

        public void Setup(Vector3 position)
        {
            m_followType = Type.StaticPosition;
            m_staticPosition = position;
        }

        private void OnEnable()
        {
            m_rectTransform = GetComponent<RectTransform>();
            
            if (m_minimap == null)
            {
                // Falls back to the nearest MinimapUI up the hierarchy when none is assigned.
                m_minimap = GetComponentInParent<MinimapUI>();
            }
        }

        private void LateUpdate()
        {
            Vector3 realPosition;
            
            switch (m_followType)
            {
                case Type.TransformFollow:
                    // A destroyed target ends following; the widget keeps its last position until
                    // Setup is called again.
                    if (m_worldTarget == null)
                    {
                        m_followType = Type.None;
                        return;
                    }
                    
                    realPosition = m_worldTarget.position;

                    if (m_allowRotation)
                    {
                        // Negated yaw plus the offset: a target yawed 90 degrees with a 0 offset
                        // gives a z rotation of -90.
                        m_rectTransform.localRotation = Quaternion.Euler(0f, 0f,
                            -m_worldTarget.rotation.eulerAngles.y + m_rotationOffset);
                    }
                    break;
                case Type.StaticPosition:
                    realPosition = m_staticPosition;
                    break;
                default: return;
            }

            var position = m_minimap.GetMinimapPosition(realPosition, out var valid, m_clampPosition, m_offset);
            m_rectTransform.position = position;
           
            // The event fires only on a change between inside and outside the map, not every
            // frame.
            if (valid != m_dispatcher.State.IsActive((UIEvent)State.InMap))
            {
                m_dispatcher.Dispatch((UIEventMask)State.InMap, valid);
            }
        }
    }
}

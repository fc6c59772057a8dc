/*
 * Makes a UI component draggable and carries typed data with it to drop areas. SetDraggable
 * attaches or reuses this component and stores a model holding the data and optional callbacks.
 * Unity's drag events then drive the model through Begin, an optional Accept from a DropArea,
 * Cancel when no area accepted, and End. During the drag, either a proxy built from an IUIElement
 * or the item itself, moved into the drag-and-drop container, follows the pointer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class DraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPooled
    {
        /// <summary>
        /// Holds each GameObject whose DraggableItem is enabled; OnEnable adds it and OnDisable
        /// removes it, so items disabled by OnStore drop out.
        /// </summary>
        public static HashSet<GameObject> DraggableObjects
        {
            get;
            private set;
        } = new HashSet<GameObject>();

        private RectTransform m_rectTransform;
        
        private IUIElement m_proxy;
        private IUIElementInstance m_proxyInstance;
        
        private DragEventProvider m_eventProvider;
        
        /// <summary>
        /// Saved only when the item itself is dragged, so OnEndDrag can return it to the same
        /// parent and position among its siblings.
        /// </summary>
        private Transform m_parent;
        private int m_indexInParent;
        /// <summary>
        /// Screen-space gap between the dragged rect and the pointer, added on every move so the
        /// grab point stays under the pointer.
        /// </summary>
        private Vector2 m_offset;

        private RectTransform m_dragged;
        public RectTransform DraggedRect => m_dragged;

        private IDraggableModel m_model;
        /// <summary>
        /// Returns false when no model is set yet or the model does not implement IDraggable for
        /// TData; this type test is how data of the wrong type gets ignored.
        /// </summary>
        public bool TryGetDraggable<TData>(out IDraggable<TData> draggable)
        {
            draggable = m_model as IDraggable<TData>;
            return draggable != null;
        }

        private void Awake()
        {
            m_rectTransform = (RectTransform)transform;
        }

        private void OnEnable()
        {
            DraggableObjects.Add(gameObject);
        }

        private void OnDisable()
        {
            DraggableObjects.Remove(gameObject);
        }

        private interface IDraggableModel
        {
            bool Dropped { get; }
            void Begin();
            void Cancel();
            void End();
        }
        
        private class DraggableModel<TComponent, TData> : IDraggable<TData>, IDraggable, IDraggableModel
            where TComponent : Component
        {
            
            private TComponent m_instance;
            private TData m_data;
            public TData Data => m_data;
            /// <summary>
            /// Accept sets this and Begin clears it.
            /// </summary>
            public bool Dropped { get; private set; }

            private DragDelegate<TComponent, TData> m_onBegin;
            private DragDelegate<TComponent, TData> m_onConfirm;
            private DragDelegate<TComponent, TData> m_onCancel;
            private System.Action<TComponent, TData, bool> m_onEnd;

            public RectTransform RectTransform => (RectTransform) m_instance.transform;
            
            public DraggableModel(TComponent instance, TData data, DragDelegate<TComponent, TData> onBegin = null, 
                DragDelegate<TComponent, TData> onConfirm = null, DragDelegate<TComponent, TData> onCancel = null, 
                System.Action<TComponent, TData, bool> onEnd = null)
            {
                m_instance = instance;
                m_data = data;
                m_onBegin = onBegin;
                m_onConfirm = onConfirm;
                m_onCancel = onCancel;
                m_onEnd = onEnd;
            }
            
            /// <summary>
            /// Reached from a DropArea whose onDrop returned true; Dropped then keeps OnEndDrag
            /// from calling Cancel and is passed to onEnd.
            /// </summary>
            public void Accept()
            {
                Dropped = true;
                m_onConfirm?.Invoke(m_instance, m_data);
            }

            public void Cancel()
            {
                m_onCancel?.Invoke(m_instance, m_data);
            }

            public void Begin()
            {
                Dropped = false;
                m_onBegin?.Invoke(m_instance, m_data);
            }

            public void End()
            {
                m_onEnd?.Invoke(m_instance, m_data, Dropped);
            }
        }
        
        public delegate void DragDelegate<TComponent, TData>(TComponent instance, TData data) where TComponent : Component;
        
        public static void SetDraggable<TComponent, TData>(TComponent instance, TData data, 
            DragDelegate<TComponent, TData> onBegin = null, DragDelegate<TComponent, TData> onConfirm = null, 
            DragDelegate<TComponent, TData> onCancel = null, System.Action<TComponent,TData, bool> onEnd = null,
            IUIElement proxy = null)
            where TComponent : Component
        {
            // AddOrGet reuses an existing component, so a second call replaces the model and
            // proxy; enabling undoes the disable done by OnStore.
            var draggable = GameObjectUtils.AddOrGet<DraggableItem>(instance.gameObject);
            draggable.enabled = true;
            draggable.m_proxy = proxy;
            
            draggable.m_model = new DraggableModel<TComponent, TData>(instance, data, onBegin, onConfirm, onCancel, onEnd);
        }
        
        public void OnBeginDrag(PointerEventData eventData)
        {
            m_model.Begin();
            
            // A proxy is created fresh in the container at the item's position and pivoted to its
            // centre, so the offset is zero.
            if (m_proxy != null)
            {
                m_proxyInstance = m_proxy.Create(UIManager.Instance.DragAndDropContainer);
                m_proxyInstance.RectTransform.position = m_rectTransform.position;
                
                m_dragged = m_proxyInstance.RectTransform;
                
                UIUtility.SetPivot(m_dragged, UIUtility.UIOffsetType.Center);

                m_offset = Vector2.zero;
            }
            else
            {
                m_parent = m_rectTransform.parent;
                m_indexInParent = m_rectTransform.GetSiblingIndex();
                m_rectTransform.SetParent(UIManager.Instance.DragAndDropContainer);
                
                m_dragged = m_rectTransform;
                
                // Example: item pivot on screen at (100, 200) and pointer at (110, 190) give an
                // offset of (-10, 10); moving the pointer to (150, 150) then places the item at
                // (140, 160).
                m_offset = RectTransformUtility.WorldToScreenPoint(UIManager.Instance.UICamera, m_dragged.transform.position) - eventData.position;
            }

            // Looked up on the moved rect, which is the proxy when one exists.
            m_eventProvider = m_dragged.GetComponent<DragEventProvider>();
            m_eventProvider?.SetDrag(true);
            
            UIUtility.SetUIElementPosition(m_dragged, eventData.position + m_offset);
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_dragged);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_dragged != null)
            {
                UIUtility.SetUIElementPosition(m_dragged, eventData.position + m_offset);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Returns at once when no drag is in progress, which lets OnStore call this with a
            // null event.
            if (m_dragged == null) return;

            if (m_proxyInstance != null)
            {
                m_proxyInstance.Destroy();
                m_proxyInstance = null;
            }
            else
            {
                m_rectTransform.SetParent(m_parent);
                m_rectTransform.SetSiblingIndex(m_indexInParent);

                m_eventProvider?.SetDrag(false);
            }
            
            m_dragged = null;
            
            // Unity's input module sends the drop before the end-drag, so Dropped already reflects
            // acceptance here; Cancel runs only when no area accepted, and End runs in both cases.
            if (!m_model.Dropped)
            {
                m_model.Cancel();
            }
            
            m_model.End();
        }

        /// <summary>
        /// Pool hook: finishes any drag in progress, then disables the component until SetDraggable
        /// enables it again.
        /// </summary>
        public void OnStore()
        {
            OnEndDrag(null);
            enabled = false;
        }
    }
}

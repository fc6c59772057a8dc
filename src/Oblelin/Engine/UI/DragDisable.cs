/*
 * Empty drag handlers: Unity's event system sends drag events to the nearest object that handles
 * them, so drags are claimed here and do not reach parents.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    public class DragDisable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}

/*
 * Receives potential-drop enter, exit and move pointer events on this GameObject. All three
 * handlers are empty, so none of these events has any effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    public class ReorderView : MonoBehaviour, IPotentialDropEnterHandler, IPotentialDropExitHandler, IPotentialDropMoveHandler
    {
        public void OnPotentialDropEnter( PointerEventData eventData )
        {
        }

        public void OnPotentialDropExit( PointerEventData eventData )
        {
        }

        public void OnPotentialDropMove( PointerEventData eventData )
        {
        }
    }
}

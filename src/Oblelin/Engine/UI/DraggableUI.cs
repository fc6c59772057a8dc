using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    [RequireComponent( typeof( RectTransform ) )]
    public class DraggableUI : MonoBehaviour, IDragHandler
    {
        [SerializeField]
        private RectTransform    m_constraintParent = null;
        private RectTransform    m_rectTransform;

        /// <summary>
        /// eventData.delta is added to anchoredPosition directly, so the panel follows the pointer
        /// only when the canvas scale is 1.
        /// </summary>
        public void OnDrag( PointerEventData eventData )
        {
            Vector2 anchoredPosition = m_rectTransform.anchoredPosition;
            anchoredPosition += eventData.delta;
            SetNextPosition( anchoredPosition );
        }

        /// <summary>
        /// The clamp assumes a centered pivot in the parent and a sizeDelta equal to the real size.
        /// Example: parent width 800 and panel width 200 keep x inside -300 to 300.
        /// </summary>
        private void SetNextPosition( Vector2 nextAnchoredPosition )
        {
            Vector2 parentSize = m_constraintParent.rect.size;
            Vector2 size = m_rectTransform.sizeDelta;

            //x axis
            if( nextAnchoredPosition.x + size.x * 0.5f > parentSize.x * 0.5f )//right side outside the parent
            {
                nextAnchoredPosition.x = parentSize.x * 0.5f - size.x * 0.5f;
            }
            else if( nextAnchoredPosition.x - size.x * 0.5f < parentSize.x * -0.5f )//left side outside the parent
            {
                nextAnchoredPosition.x = -parentSize.x * 0.5f + size.x * 0.5f;
            }

            //y axis
            if( nextAnchoredPosition.y + size.y * 0.5f > parentSize.y * 0.5f )//top side outside the parent
            {
                nextAnchoredPosition.y = parentSize.y * 0.5f - size.y * 0.5f;
            }
            else if( nextAnchoredPosition.y - size.y * 0.5f < parentSize.y * -0.5f )//bottom side outside the parent
            {
                nextAnchoredPosition.y = -parentSize.y * 0.5f + size.y * 0.5f;
            }

            m_rectTransform.anchoredPosition = nextAnchoredPosition;
        }

        private void Awake()
        {
            m_rectTransform =  GetComponent<RectTransform>();
            // With no parent assigned, the panel is limited to the nearest Canvas. This throws if
            // the object has no Canvas above it.
            if( m_constraintParent == null )
                m_constraintParent = GetComponentInParent< Canvas >().GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Cached delegate for the custom right-click event, used the same way as the drop event
    /// helpers.
    /// </summary>
    public static class ExecuteCustomEvents
    {
        private static void Execute( IPointerRightClickHandler handler, BaseEventData eventData )
        {
            handler.OnPointerRightClick( ExecuteEvents.ValidateEventData<PointerEventData>( eventData ) );
        }

        /// <summary>
        /// This is the cached Event Function for when OnRightClick is called: This is cached to reduce memory allocations and provide a pre-built delegate to pass to the EventSystem.
        /// </summary>
        public static ExecuteEvents.EventFunction<IPointerRightClickHandler> PointerRightClickHandler { get; } = Execute;
    }
}

/*
 * Base for reaction popups built from one value of type T. Subclasses fill themselves in Setup and
 * report their display time in seconds.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI {
    public abstract class ReactionEntryBase<T> : UIWidget {
        public abstract float DisplayDuration { get; }

        [SerializeField] RectTransform m_objectCanvasRectTransform;

        [SerializeField] CanvasGroup m_canvasGroup;
        public RectTransform ObjectRectTransform => m_objectCanvasRectTransform;
        public CanvasGroup ObjectCanvasGroup => m_canvasGroup;

        public abstract void Setup(T data);
    }
}

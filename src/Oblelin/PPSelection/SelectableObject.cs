using System;
using UnityEngine;

namespace Oblelin.PPSelection
{
    /// <summary>
    /// An object the pointer can hover. The subclass decides when hovering selects it and raises
    /// OnSelected, and OnUnselected when that ends.
    /// </summary>
    public abstract class SelectableObject : MonoBehaviour
    {
        public event Action OnSelected;
        public event Action OnUnselected;

        public abstract void HoverStarted();
        public abstract void HoverEnded();

        protected virtual void OnDisable()
        {
        }

        protected void InvokeOnSelected()
        {
            OnSelected?.Invoke();
        }

        protected void InvokeOnUnselected()
        {
            OnUnselected?.Invoke();
        }
    }
}

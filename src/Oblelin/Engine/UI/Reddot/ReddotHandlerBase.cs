/*
 * Base for red dot handlers: subclasses must implement OnEnable and OnDisable, and Enable or
 * Disable set enabled only when the value would change.
 */
using UnityEngine;
namespace Oblelin.Engine.UI.Reddot
{
    public abstract class ReddotHandlerBase : MonoBehaviour
    {
        protected abstract void OnEnable();

        protected abstract void OnDisable();

        public void Enable()
        {
            if(!enabled)
            {
                enabled = true;
            }
        }

        public void Disable()
        {
            if (enabled)
            {
                enabled = false;
            }
        }
    }
}

using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Common base of the reactors: the dispatcher whose events they react to.
    /// </summary>
    public abstract class UIEventReactorBase : MonoBehaviour, IValidable
    {
        [SerializeField]
        protected UIEventDispatcher m_dispatcher;

        public virtual bool IsValid() => m_dispatcher != null;
    }
}

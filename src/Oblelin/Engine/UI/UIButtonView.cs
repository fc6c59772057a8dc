using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// A view driven by a button: OnClicked runs on each click while the view is enabled.
    /// </summary>
    public abstract class UIButtonView : MonoBehaviour, IUIEventProvider
    {
        [SerializeField]
        protected UIEventDispatcher m_dispatcher;
        [SerializeField]
        private OblelinButton m_button;

        public OblelinButton Button => m_button;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected abstract void OnClicked();

        protected virtual void OnEnable()
        {
            m_button.OnClick.AddListener(OnClicked);
        }

        protected virtual void OnDisable()
        {
            m_button.OnClick.RemoveListener(OnClicked);
        }
    }
}

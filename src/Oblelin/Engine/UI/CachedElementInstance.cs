/*
 * Pairs a UI component with its RectTransform, cast once at construction, and a callback from the
 * creator; Destroy does nothing but pass the component to that callback.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
	public struct CachedElementInstance<TComponent> : IUIElementInstance
		where TComponent : Component
	{
		private TComponent m_instance;
		private RectTransform m_rectTransform;
		private System.Action<TComponent> m_destroy;

		public RectTransform RectTransform => m_rectTransform;

		public CachedElementInstance(TComponent instance, System.Action<TComponent> destroy)
		{
			m_instance = instance;
			// The explicit cast throws if the component's transform is not a RectTransform.
			m_rectTransform = (RectTransform)m_instance.transform;
			m_destroy = destroy;
		}

		public void Destroy()
		{
			m_destroy(m_instance);
		}
	}
}

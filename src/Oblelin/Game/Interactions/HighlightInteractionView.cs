/*
 * Highlights an interactable by moving its renderers' GameObjects onto an outline layer while it
 * is selected. Awake resolves the layer indices, and Init collects renderers from every
 * HighlightRenderProvider under the interactable's container object. Each state handler funnels
 * into ChangeLayer, which does nothing before the interactable is initialized or when the layer is
 * unchanged.
 */
using System.Collections.Generic;
using Game.General.Scripts.New_Interactions;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public class HighlightInteractionView : BaseInteractionView
    {
        private int m_defaultLayer;
        private int m_outlineLayer;
        
        /// <summary>
        /// Tracks the layer last applied, so repeated changes to the same layer skip the renderer
        /// loop. It starts as Default.
        /// </summary>
        private int m_currentLayer;
        private readonly List<Renderer> m_renderers = new();

        private void Awake()
        {
            m_defaultLayer = LayerMask.NameToLayer("Default");
            m_outlineLayer = LayerMask.NameToLayer("Outlinelayer-Resources");
            m_currentLayer = m_defaultLayer;
        }

        public override void Init(InteractableObject interactableObject)
        {
            base.Init(interactableObject);
            
            // Reads the container object's hierarchy rather than this object's own children, so
            // the container must be assigned before Init runs.
            var rendererProviders = InteractableObject.ContainerObject.GetComponentsInChildren<HighlightRenderProvider>();
            foreach (var rendererProvider in rendererProviders)
            {
                m_renderers.AddRange(rendererProvider.Renderers);
            }
        }

        public override void OnOutOfRange(InteractionViewState prevState)
        {
            ChangeLayer(m_defaultLayer);
        }

        public override void OnInRange(InteractionViewState prevState)
        {
            ChangeLayer(m_defaultLayer);
        }

        public override void OnSelected(InteractionViewState prevState)
        {
            ChangeLayer(m_outlineLayer);
        }

        public override void OnInteracted()
        {
        }

        private void ChangeLayer(int layer)
        {
            if(!InteractableObject.IsInited || m_currentLayer == layer)
            {
                return;
            }
            
            m_currentLayer = layer;
            foreach (var rend in m_renderers)
            {
                rend.gameObject.layer = m_currentLayer;
            }
        }
    }
}

/*
 * Tooltip body that fills type-specific parts from an interactable. Setup first hides the derelict
 * part instantly, so a reused tooltip shows no derelict part for other types. Only Derelict
 * targets then load their DerelictBuildingConfig from ObjectDatabase by ConfigId and show it.
 * General, ResourceNode, Visitor and any unlisted type add no extra part.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Interaction
{
    public class InteractableObjectTooltipUI : MonoBehaviour
    {
        [SerializeField]
        DerelictBuildingInteractionTooltip m_derelictTooltipPart;

        public void Setup(InteractableObject interactableObject)
        {
            m_derelictTooltipPart.HideInstant();

            switch (interactableObject.InteractionType)
            {
                case InteractionType.General:
                case InteractionType.ResourceNode:
                case InteractionType.Visitor:
                    {

                        break;
                    }

                case InteractionType.Derelict:
                    {
                        var config = SingletonScriptableObject<Engine.Database.ObjectDatabase>.Instance.GetObject<Game.BaseCamp.DerelictBuildingConfig>(interactableObject.ConfigId);

                        m_derelictTooltipPart.Setup(config);
                        m_derelictTooltipPart.Show();
                        break;
                    }
            }
        }
    }
}

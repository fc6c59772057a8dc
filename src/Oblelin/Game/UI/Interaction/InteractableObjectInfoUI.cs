/*
 * Popup showing an interactable's name and action-point cost. Setup raises the IsNPC flag for
 * Visitor targets through the base dispatcher field. It writes APCost into the localized cost text
 * under the parameter named by m_costParameterName, and shows the cost object only when HasCost is
 * true.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using UnityEngine;
using I2.Loc;
using TMPro;

namespace Oblelin.Game.UI.Interaction
{
    public class InteractableObjectInfoUI : UIWidget, IUICustomEventProvider
    {
        [SerializeField]
        TMP_Text m_objectName;

        [SerializeField]
        TMP_Text m_objectCost;

        [SerializeField]
        LocalizationParamsManager m_actionCost;

        [SerializeField]
        string m_costParameterName = "COST";
        public System.Type AdditionalEvents => typeof(State);

        public void Setup(InteractableObject interactable)
        {
            m_dispatcher.Dispatch((UIEventMask)State.IsNPC,interactable.InteractionType == InteractionType.Visitor);

            m_objectName.text = interactable.ObjectName;

            m_actionCost.SetParameterValue(m_costParameterName,interactable.APCost.ToString());
            m_objectCost.gameObject.SetActive(interactable.HasCost);
        }

        enum State
        {
            IsNPC = 1048576,
        }
    }
}

/*
 * Lets callers, for example from UnityEvents, activate or deactivate the TMP_InputField on this
 * object and drop the EventSystem selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(TMP_InputField))]
	public class InputFieldHandle : MonoBehaviour
	{
		[HideInInspector] [SerializeField] private TMP_InputField m_inputField;
		
		public void ActivateTextField(bool active)
		{
			if(active)
				m_inputField.ActivateInputField();
			else
				m_inputField.DeactivateInputField();
		}

		public void DeselectInputField()
		{
			// The check leaves a selection held by any other object untouched.
			if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
		}
	}
}

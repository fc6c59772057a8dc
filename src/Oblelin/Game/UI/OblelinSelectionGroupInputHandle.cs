/*
 * Routes the MoveLeft and MoveRight UI input actions to SelectPrevious and SelectNext on the
 * OblelinSelectionGroup on this object, listening only while the component is enabled.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    using UnityEngine;

    [RequireComponent(typeof(OblelinSelectionGroup))]
    public class OblelinSelectionGroupInputHandle : MonoBehaviour
    {
        private OblelinSelectionGroup m_target;

        private void OnEnable()
        {
            InputManager.UI.MoveLeft.performed += OnMoveLeft;
            InputManager.UI.MoveRight.performed += OnMoveRight;
            // RequireComponent makes sure the group is present on the same object.
            m_target = GetComponent<OblelinSelectionGroup>();
        }

        private void OnDisable()
        {
            InputManager.UI.MoveLeft.performed -= OnMoveLeft;
            InputManager.UI.MoveRight.performed -= OnMoveRight;
        }

        private void OnMoveRight(InputAction.CallbackContext obj)
        {
            m_target.SelectNext();
        }

        private void OnMoveLeft(InputAction.CallbackContext obj)
        {
            m_target.SelectPrevious();
        }
    }
}

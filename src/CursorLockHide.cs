/*
 * Hides the cursor once on start and re-locks it every frame.
 */
using UnityEngine;

public class CursorLockHide : MonoBehaviour
{
    private void Start()
    {
        Cursor.visible = false;
    }

    private void Update()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }
}

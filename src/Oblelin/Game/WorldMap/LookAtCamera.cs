/*
 * Turns this object to face the world map camera every frame, in edit mode too because of
 * ExecuteAlways. Nothing happens while the controller or its brain is missing.
 */
namespace Oblelin.Game.WorldMap
{
    using Cinemachine;
    using Oblelin.Engine;
    using UnityEngine;

    [ExecuteAlways]
    public class LookAtCamera : MonoBehaviour
    {
        private void Update()
        {
            var cam = MonoSingleton<WorldMapCameraController>.Instance?.CinemachineBrain;
            if (cam == null)
            {
                return;
            }

            transform.LookAt(cam.transform, Vector3.up);
        }
    }
}

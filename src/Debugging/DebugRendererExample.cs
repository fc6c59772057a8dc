/*
 * Each Update empties the renderer's queue and re-queues a red sphere of radius 0.25 at the object
 * and a one-unit line along its forward direction.
 */
using UnityEngine;

namespace Debugging
{
    public class DebugRendererExample : DebugRenderer
    {
        private void Update()
        {
            ClearImmediately();

            SetCoordinateSystem(CoordinateSystem.WORLD);
            SetZTest(ZTest.ALWAYS);
            SetColor(Color.red);

            Sphere(transform.position, 0.25f);
            Line(transform.position, transform.position + transform.forward);
        }
    }
}

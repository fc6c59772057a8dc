/*
 * Draws the TargetSearch view area each frame as a debug overlay: a red circle of the view radius
 * around the object, plus lines along both cone edges and straight ahead.
 */
using Debugging;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [RequireComponent(typeof(TargetSearch))]
    public class TargetSearchDebugRenderer : DebugRenderer
    {
        private TargetSearch m_targetSearch;

        protected override void Awake()
        {
            base.Awake();
            m_targetSearch = GetComponent<TargetSearch>();
        }

        private void Update()
        {
            // The overlay is cleared first so only the current frame's shapes remain. The edges
            // use ViewAngle read fresh each frame.
            ClearImmediately();
            SetCoordinateSystem(CoordinateSystem.WORLD);
            SetZTest(0);
            SetColor(Color.red);
            Circle(transform.position, transform.up, m_targetSearch.ViewRadius);
            var vector = transform.forward * m_targetSearch.ViewRadius;
            var rotation = Quaternion.AngleAxis(m_targetSearch.ViewAngle * 0.5f, transform.up);
            Line(transform.position, transform.position + rotation * vector);
            Line(transform.position, transform.position + Quaternion.Inverse(rotation) * vector);
            Line(transform.position, transform.position + vector);
        }
    }
}

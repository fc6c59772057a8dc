/*
 * Shows one point of interest on the planet. Setup picks a VFX child by the point's type. Each
 * frame, Update turns the point outward from its parent's center and sets its scale and intensity
 * from how it sits relative to the camera.
 */
namespace Oblelin.Game.WorldMap
{
    using Oblelin.Engine;
    using System;
    using UnityEngine;

    public class PointOfInterestLogic : MonoBehaviour
    {
        [SerializeField]
        private PointOfInterestVFX m_story;

        [SerializeField]
        private PointOfInterestVFX m_dungeon;

        [SerializeField]
        private PointOfInterestVFX m_mission;

        [SerializeField]
        private PointOfInterestVFX m_outPost;

        [SerializeField]
        private RangeFloat m_displayThreshold;

        [SerializeField]
        private Vector3 m_rotationOffset;

        [Serializable]
        private struct Lerp<T>
        {
            public T Start;
            public T End;
            public AnimationCurve Curve;
        }

        [SerializeField]
        private Lerp<Vector3> m_scaleLerp;

        [SerializeField]
        private Lerp<float> m_intensityLerp;

        public PointOfInterestData Data { get; private set; }

        private PointOfInterestVFX m_current;

        public void Setup(PointOfInterestData data)
        {
            Data = data;

            // BasePoint and Story share the story effect; every type not listed uses the mission
            // effect.
            var vfx = data.Config.Type switch
            {
                PointOfInterestType.BasePoint => m_story,
                PointOfInterestType.Dungeon => m_dungeon,
                PointOfInterestType.Story => m_story,
                _ => m_mission,
            };
            SelectVFX(vfx);
        }

        private void SelectVFX(PointOfInterestVFX vfx)
        {
            // Exactly one of these three children ends up active; the other two are deactivated.
            m_story.gameObject.SetActive(vfx == m_story);
            m_dungeon.gameObject.SetActive(vfx == m_dungeon);
            m_mission.gameObject.SetActive(vfx == m_mission);
            m_current = vfx;
        }

        private void Update()
        {
            if (m_current == null) return;

            var cam = MonoSingleton<WorldMapCameraController>.Instance.CinemachineBrain.OutputCamera;
            var position = transform.position;
            var parentPosition = transform.parent.position;
            // The direction from the parent's center to this point, used as the outward surface
            // normal.
            var dir = (position - parentPosition).normalized;
            // Compares the camera-to-point direction with that normal: a point facing the camera
            // gives about -1, and one edge-on gives about 0.
            var dot = Vector3.Dot((position - cam.transform.position).normalized, dir);
            var worldUp = -dir;
            worldUp.Normalize();

            transform.rotation = Quaternion.LookRotation(worldUp, Vector3.up) * Quaternion.Euler(m_rotationOffset);

            // Maps dot linearly across the threshold range and clamps it to 0..1; for example, Min
            // -1 and Max 0 turn a dot of -0.5 into 0.5.
            var t = Mathf.Clamp01((dot - m_displayThreshold.Min) / (m_displayThreshold.Max - m_displayThreshold.Min));
            // Points not yet shown get zero intensity, but their scale is still updated below.
            if (!Data.WasShown)
            {
                m_current.Intensity = 0f;
            }
            else
            {
                m_current.Intensity = Mathf.Lerp(m_intensityLerp.Start, m_intensityLerp.End, m_intensityLerp.Curve.Evaluate(t));
            }
            m_current.Scale = Vector3.Lerp(m_scaleLerp.Start, m_scaleLerp.End, m_scaleLerp.Curve.Evaluate(t));
        }
    }
}

/*
 * Computes where portals appear on a ring of anchors around the arena center, relative to the
 * player. Start must run before any query: it turns each anchor into a bearing of 0 to 360
 * degrees, clockwise from +Z seen from above, using the same rule the public methods apply to the
 * player. Each bearing is matched to the pair of neighbouring anchors around it. The ray from the
 * center is then met, in the XZ plane, with the line through those anchors. The public methods
 * differ only in their bearings: one toward the player, two flanking the opposite side, or three
 * spread evenly.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class PortalCoordPicker : MonoBehaviour
    {
        [SerializeField]
        private Transform arenaCenter;

        [SerializeField]
        private Transform[] portalAnchors;
        private float[] anchorAngles;

        [SerializeField]
        private GameObject[] portals;

        readonly Vector3 forward = Vector3.forward;

        private void Start()
        {
            anchorAngles = new float[portalAnchors.Length];

            for (int i = 0; i < portalAnchors.Length; ++i)
            {
                Vector3 anchorDir = portalAnchors[i].position - arenaCenter.position;
                // Vector3.Angle gives only 0..180, so anchors with negative x are mirrored:
                // (-1,0,0) gives 90 and becomes 270, while (1,0,0) stays 90.
                anchorAngles[i] = Vector3.Angle(forward, anchorDir);
                if (anchorDir.x < 0)
                {
                    anchorAngles[i] = 360 - anchorAngles[i];
                }
            }
        }

        private Vector2 GetProjectPoint(Vector2 center, Vector2 unitDirection, Vector2 point)
        {
            Vector2 centerToPoint = point - center;
            // Foot of the perpendicular from point onto the line through center along
            // unitDirection; unitDirection must be normalised.
            return center + Vector2.Dot(centerToPoint, unitDirection) * unitDirection;
        }
        
        private Vector3 GetIntersectionPoint(Vector3 center, Vector2 direction, Vector3 anchor1, Vector3 anchor2)
        {
            // A direction shorter than 0.5, such as a player within 0.5 units of the center, falls
            // back to Vector2.up, which is +Z in this plane.
            if (direction.magnitude < 0.5)
            {
                direction = Vector2.up;
            }
            Vector2 anchorPlane1 = new Vector2(anchor1.x, anchor1.z);
            Vector2 anchorPlane2 = new Vector2(anchor2.x, anchor2.z);
            Vector2 centerPlane = new Vector2(center.x, center.z);
            Vector2 unitDir = direction.normalized;

            Vector3 centerToAnchor1 = anchor1 - center;
            Vector2 centerToAnchor1Plane = new Vector2(centerToAnchor1.x, centerToAnchor1.z);
            Vector2 unitLine = (anchorPlane2 - anchorPlane1);
            // Point on the ray at the same distance from the center as anchor1.
            Vector2 scaledPortal = unitDir * centerToAnchor1Plane.magnitude + new Vector2(center.x, center.z);

            Vector2 centerToLine = GetProjectPoint(anchorPlane1, unitLine.normalized, centerPlane);
            Vector2 portalToLine = GetProjectPoint(anchorPlane1, unitLine.normalized, scaledPortal);

            float distCenterToLine = Vector2.Distance(centerPlane, centerToLine);
            float distPortalToLin = Vector2.Distance(scaledPortal, portalToLine);
            // Weights the two projected feet by unsigned distances. When the center and the ray
            // point lie on opposite sides of the anchor line, as with a bearing between two
            // anchors at equal radius, this gives the ray's crossing. Example: center (0,0),
            // anchors (-5,10) and (5,10), direction (0.28,0.96): d1 = 10, d2 ≈ 0.73, result ≈
            // (2.92,10), where the ray meets y = 10.
            Vector2 result = distCenterToLine / (distCenterToLine + distPortalToLin) * portalToLine + distPortalToLin / (distCenterToLine + distPortalToLin) * centerToLine;
            return new Vector3(result.x, center.y, result.y);
        }

        private int[] GetAnchorIndex(float angle)
        {
            // A single addition of 360 covers the callers' lowest value, -225; values above 360
            // are reduced modulo 360.
            if (angle < 0)
            {
                angle += 360;
            }
            else if (angle > 360)
            {
                angle %= 360;
            }
            float minAngleDiff = float.MaxValue;
            int insertIndex = -1;

            // Nearest anchor by plain absolute difference, with no wrap across 0 and 360. With
            // anchors at 0, 90, 180 and 270, angle 350 picks 270 (difference 80), not 0.
            for (int i = 0; i < anchorAngles.Length; ++i)
            {
                float angleDiff = Mathf.Abs(anchorAngles[i] - angle);
                if (angleDiff < minAngleDiff)
                {
                    insertIndex = i;
                    minAngleDiff = angleDiff;
                }
            }

            int left, right;
            // The anchor on the far side is taken by index, so portalAnchors must be ordered by
            // increasing bearing. Angle 100 near 90 gives 90 and 180; angle 350 near 270 gives 270
            // and, after the wrap, 0.
            if (angle < anchorAngles[insertIndex])
            {
                left = insertIndex - 1;
                right = insertIndex;
            }
            else
            {
                left = insertIndex;
                right = insertIndex + 1;
            }
            left = left < 0 ? anchorAngles.Length - 1 : left;
            right = right >= anchorAngles.Length ? 0 : right;
            return new int[] { left, right };
        }
        
        private Vector3 GetIntersectionPoint(Vector3 center, Vector3 playerPosition, Vector3 anchor1, Vector3 anchor2)
        {
            Vector3 dirVec = playerPosition - center;
            Vector2 direction = new Vector2(dirVec.x, dirVec.z);
            return GetIntersectionPoint(center, direction, anchor1, anchor2);
        }

        private Vector3 GetIntersectionPoint(Vector3 center, float angle, Vector3 anchor1, Vector3 anchor2)
        {
            // The Rotate extension turns the angle into a plane direction, starting from
            // Vector2.up.
            Vector2 direction = Vector2.up.Rotate(angle);
            return GetIntersectionPoint(center, direction, anchor1, anchor2);
        }

        public Vector3 GetNearestPortalPosition(Vector3 playerPosition)
        {
            Vector3 dirVec = playerPosition - arenaCenter.position;
            dirVec.y = 0;
            float angle = Vector3.Angle(forward, dirVec);
            if (dirVec.x < 0)
            {
                angle = 360 - angle;
            }

            int[] indexes = GetAnchorIndex(angle);
            // The ray follows the player's actual direction, so the angle only picks the anchor
            // pair.
            return GetIntersectionPoint(arenaCenter.position, playerPosition, portalAnchors[indexes[0]].position, portalAnchors[indexes[1]].position);
        }

        public Vector3[] GetDualPortalPosition(Vector3 playerPosition)
        {
            Vector3 dirVec = playerPosition - arenaCenter.position;
            dirVec.y = 0;
            float angle = Vector3.Angle(forward, dirVec);
            if (dirVec.x < 0)
            {
                angle = 360 - angle;
            }

            // Turns away from the player, then spreads ±45 degrees to give two points 90 degrees
            // apart on the far side. A player at bearing 90 yields -135 and -45, which are looked
            // up as 225 and 315.
            angle -= 180;
            float[] degrees = new float[] { angle - 45, angle + 45 };
            var points = new Vector3[2];
            for (int i = 0; i < 2; ++i)
            {
                int[] indexes = GetAnchorIndex(degrees[i]);
                points[i] = GetIntersectionPoint(arenaCenter.position, degrees[i], portalAnchors[indexes[0]].position, portalAnchors[indexes[1]].position);
            }
            return points;
        }

        public Vector3[] GetTrianglePortalPosition(Vector3 playerPosition)
        {
            Vector3 dirVec = playerPosition - arenaCenter.position;
            dirVec.y = 0;
            float angle = Vector3.Angle(forward, dirVec);
            if (dirVec.x < 0)
            {
                angle = 360 - angle;
            }

            // One bearing toward the player and two at ±120 degrees, so bearing 30 gives 30, 150
            // and -90, the last looked up as 270.
            float[] degrees = new float[] { angle, angle + 120, angle - 120 };
            var points = new Vector3[3];
            for (int i = 0; i < 3; ++i)
            {
                int[] indexes = GetAnchorIndex(degrees[i]);
                points[i] = GetIntersectionPoint(arenaCenter.position, degrees[i], portalAnchors[indexes[0]].position, portalAnchors[indexes[1]].position);
            }
            return points;
        }

        public Quaternion GetPortalRotation(Vector3 position)
        {
            Vector3 dirVec = position - arenaCenter.position;
            dirVec.y = 0;
            float angle = Vector3.Angle(forward, dirVec);
            if (dirVec.x < 0)
                angle = 360 - angle;
            // Yaw equals the position's bearing from the center, so the rotated forward points
            // away from the center.
            return Quaternion.Euler(0, angle, 0);
        }
    }
}

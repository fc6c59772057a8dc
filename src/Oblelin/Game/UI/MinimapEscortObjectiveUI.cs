/*
 * Draws an escort objective on the minimap: the escorted target's live marker, a dot at its
 * position, and a path line through the configured waypoints. The path starts at the parent of the
 * first waypoint's object, or at the world origin if that object cannot be found. Nothing is drawn
 * if the first escort target cannot be resolved.
 */
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapEscortObjectiveUI : MonoBehaviour
    {
        [SerializeField]
        private MinimapUI m_minimap;

        [SerializeField]
        private MinimapMarkerUI m_originDot;

        [SerializeField]
        private MinimapMarkerUI m_followMarker;

        [SerializeField]
        private PathLineUI m_pathUI;

        public void Setup(EscortObjectiveData data, EscortObjectiveConfig config, MinimapZoneComponent zoneSettings)
        {
            bool foundEscortTarget = data.TargetIds[0].TryGetGameObject(out GameObject escortTarget);
            
            if (foundEscortTarget)
            {
                // Origin
                bool foundFirstWaypoint = config.Waypoints[0].Point.TryGetGameObject(out GameObject firstWaypoint);

                // Get Waypoints
                Vector3 origin = foundFirstWaypoint ? firstWaypoint.transform.parent.position : Vector3.zero;
                // One extra slot for the origin, so 3 configured waypoints give 4 path points.
                Vector3[] waypoints = new Vector3[config.Waypoints.Length + 1];
                for (int idx = 0; idx < waypoints.Length; ++idx)
                {
                    Vector3 position = Vector3.zero;
                    if(idx == 0)
                    {
                        position = origin;
                    }
                    else if (config.Waypoints[idx - 1].Point.TryGetGameObject(out GameObject waypoint))
                    {
                        position = waypoint.transform.position;
                    }

                    // World x and z become the path's 2D x and y, dropping height to match the
                    // minimap's top-down plane.
                    waypoints[idx] = new Vector3(position.x, position.z, 0);

                    // Setup UI
                    m_followMarker.Setup(escortTarget.transform);
                    m_originDot.Setup(escortTarget.transform.position);
                }

                // The zone's world rect lets the path map world coordinates onto the minimap.
                m_pathUI.SetPoints(waypoints, zoneSettings.WorldRect);
            }
        }
    }
}

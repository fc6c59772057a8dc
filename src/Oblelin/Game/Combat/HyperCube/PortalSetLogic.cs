/*
 * Owns a fixed set of portal displays. It picks unused portals that face the player and shows or
 * hides the whole set with a sound. PickPortal marks each choice in m_isPortalUsed, so later picks
 * avoid it until ClearPortalUsageHistory resets the flags. HideAllPortalsAndDisable is a
 * coroutine: it despawns every portal, waits, clears their despawn state and deactivates this
 * object.
 */
using Oblelin.Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class PortalSetLogic : MonoBehaviour
    {
        [SerializeField]
        private List<SinglePortalDisplayLogic> m_portals;
        /// <summary>
        /// One flag per entry of m_portals, sized in Awake, so the list must keep its length
        /// afterwards.
        /// </summary>
        private bool[] m_isPortalUsed;
        [SerializeField]
        private float m_deactivationLifetime = 1f;

        private void Awake()
        {
            m_isPortalUsed = new bool[m_portals.Count];
        }

        public void ClearPortalUsageHistory()
        {
            for (int i = 0; i < m_isPortalUsed.Length; ++i)
            {
                m_isPortalUsed[i] = false;
            }
        }

        public GameObject PickPortal(float angleDeviationLimit)
        {
            Vector3 playerPos = GameData.Instance.Player.transform.position;
            List<int> validIndices = new List<int>();
            for (int i = 0; i < m_portals.Count; ++i)
            {
                if (!m_isPortalUsed[i])
                {
                    Transform portalTransform = m_portals[i].transform;
                    Vector3 player2PortalXZ = (playerPos - portalTransform.position).XZ();
                    Vector3 portalForwardXZ = portalTransform.forward.XZ();
                    // A portal qualifies when its XZ forward lies within angleDeviationLimit
                    // degrees of the direction from the portal to the player. A limit of 0 needs
                    // an exact facing; 180 accepts any unused portal.
                    if (Vector3.Angle(player2PortalXZ, portalForwardXZ) <= angleDeviationLimit)
                    {
                        validIndices.Add(i);
                    }
                }
            }
            int validCount = validIndices.Count;
            if (validCount == 0)
            {
                // may rarely happen
                UnityEngine.Debug.LogError("No valid portal for selection, defaults to the first portal (may be due to the angle limit being to tight)");
                // The fallback portal is returned without being marked used, even if it is already
                // used.
                return m_portals[0].gameObject;
            }
            // Uniform random choice among the qualifying portals.
            int selection = validIndices[Random.Range(0, validCount)];
            m_isPortalUsed[selection] = true;
            return m_portals[selection].gameObject;
        }

        public void ShowAllPortals(AK.Wwise.Event portalSpawnSfx)
        {
            foreach (var portal in m_portals)
            {
                portal.SpawnPortal();
            }

            portalSpawnSfx.Post(gameObject);
        }

        public IEnumerator HideAllPortalsAndDisable(AK.Wwise.Event portalVanishSfx)
        {
            foreach (var portal in m_portals)
            {
                portal.DespawnPortal();
            }

            portalVanishSfx.Post(this.gameObject);

            // Waits m_deactivationLifetime seconds, 1 by default, between DespawnPortal and
            // ClearPortalDespawn.
            yield return new WaitForSeconds(m_deactivationLifetime);

            foreach (var portal in m_portals)
            {
                portal.ClearPortalDespawn();
            }
            gameObject.SetActive(false);
        }

        public void HardStopSfx(AK.Wwise.Event sfx)
        {
            // Stops the event on this object, the same object that ShowAllPortals and
            // HideAllPortalsAndDisable post their sounds on.
            sfx.Stop(this.gameObject);
        }
    }
}

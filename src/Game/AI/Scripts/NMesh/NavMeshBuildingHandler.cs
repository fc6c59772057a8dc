/*
 * Swaps listed objects on and off while this object's navigation surface rebuilds. When a rebuild
 * starts, entries in m_disableWhenBuilding are turned off and entries in m_enableWhenBuilding are
 * turned on, and the end of the rebuild reverses both. A Behaviour entry is toggled with enabled
 * and a GameObject entry with SetActive. Other object types and null entries are skipped. It also
 * runs in edit mode.
 */
using System;
using UnityEngine;
using Unity.AI.Navigation;

namespace Game.AI.Scripts.NMesh
{
    [RequireComponent(typeof(NavMeshSurface))]
    [ExecuteInEditMode]
    public class NavMeshBuildingHandler : NavMeshHandler
    {
        [SerializeField]
        private UnityEngine.Object[] m_disableWhenBuilding;
        [SerializeField]
        private UnityEngine.Object[] m_enableWhenBuilding;


        protected override void UpdateSurfaceBegan()
        {
            // Called once per rebuild run, not once per pass, even when several requests are
            // merged into one run.
            base.UpdateSurfaceBegan();

            for (int i = 0; i < m_disableWhenBuilding.Length; i++)
            {
                if (m_disableWhenBuilding[i] is Behaviour)
                {
                    (m_disableWhenBuilding[i] as Behaviour).enabled = false;
                }
                else if (m_disableWhenBuilding[i] is GameObject)
                {
                    (m_disableWhenBuilding[i] as GameObject).SetActive(false);
                }
            }

            for (int i = 0; i < m_enableWhenBuilding.Length; i++)
            {
                if (m_enableWhenBuilding[i] is Behaviour)
                {
                    (m_enableWhenBuilding[i] as Behaviour).enabled = true;
                }
                else if (m_enableWhenBuilding[i] is GameObject)
                {
                    (m_enableWhenBuilding[i] as GameObject).SetActive(true);
                }
            }
        }

        /// <summary>
        /// Restores fixed states: the disable list comes back on and the enable list goes off,
        /// whatever they were before the rebuild.
        /// </summary>
        protected override void UpdateSurfaceEnded()
        {
            base.UpdateSurfaceEnded();

            for (int i = 0; i < m_disableWhenBuilding.Length; i++)
            {
                if (m_disableWhenBuilding[i] is Behaviour)
                {
                    (m_disableWhenBuilding[i] as Behaviour).enabled = true;
                }
                else if (m_disableWhenBuilding[i] is GameObject)
                {
                    (m_disableWhenBuilding[i] as GameObject).SetActive(true);
                }
            }

            for (int i = 0; i < m_enableWhenBuilding.Length; i++)
            {
                if (m_enableWhenBuilding[i] is Behaviour)
                {
                    (m_enableWhenBuilding[i] as Behaviour).enabled = false;
                }
                else if (m_enableWhenBuilding[i] is GameObject)
                {
                    (m_enableWhenBuilding[i] as GameObject).SetActive(false);
                }
            }
        }

        protected override void OnBuildNavMeshComplete(Exception e)
        {
            base.OnBuildNavMeshComplete(e);
        }
    }

}

/*
 * A data-driven spawner whose dots are created and released by an external container instead of by
 * the base pooling under the target. The container passes in spawn and destroy delegates through
 * BindContainer. Until binding, and after UnbindContainer, SpawnDot and DestoryDot do nothing. Dot
 * interactions are forwarded to the base class handler through NotifyInteracted.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.UI.Reddot
{
    public abstract class ListViewDataPairReddotUISpawner<DataA, DataB> : DataPairUIReddotSpawner<DataA, DataB>, IListViewReddotSpawner 
    {
        private Func<ReddotUIOption, bool, ReddotUI> m_spawn;
        private Action<ReddotUI, bool> m_destroy;
        
        /// <summary>
        /// Replaces any delegates bound earlier.
        /// </summary>
        public void BindContainer(Func<ReddotUIOption, bool, ReddotUI> spawn, Action<ReddotUI, bool> destroy)
        {
            m_spawn = spawn;
            m_destroy = destroy;
        }

        /// <summary>
        /// Afterwards spawn and destroy do nothing. A dot that already exists stays referenced.
        /// </summary>
        public void UnbindContainer()
        {
            m_spawn = null;
            m_destroy = null;
        }

        /// <summary>
        /// Spawns instantly, and only when a dot is needed and none exists yet.
        /// </summary>
        public void ForceSpawnIfNeeded()
        {
            if (NeedDot())
            {
                if (m_dotInstance == null)
                {
                    SpawnDot(true);
                }
            }
        }

        public override void SpawnDot(bool instant = false)
        {
            if(m_spawn != null && m_dotInstance == null)
            {
                m_dotInstance = m_spawn?.Invoke(DotOption, instant);
                // Interaction is forwarded to the base handler, which may destroy the dot and
                // deactivate its path.
                m_dotInstance.OnDotInteracted += NotifyInteracted;
            }
        }

        public override void DestoryDot(bool instant = false)
        {
            if(m_destroy != null && m_dotInstance != null)
            {
                // Unsubscribing before the container stores the dot keeps a reused pooled dot from
                // calling back into this spawner.
                m_dotInstance.OnDotInteracted -= NotifyInteracted;
                m_dotInstance.Release();
                m_destroy?.Invoke(m_dotInstance, instant);
                // Clearing the reference lets the next SpawnDot create a new dot.
                m_dotInstance = null;
            }
        }
    }
}

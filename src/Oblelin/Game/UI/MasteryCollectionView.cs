/*
 * Shows one mastery view per mastery type for a target entity, with subclasses choosing which
 * types. Setup must supply the entity first, and Refresh does nothing while that entity does not
 * exist. The first refresh, or any instant one, rebuilds the list with one prefab instance per
 * type, kept in a map keyed by type. Later refreshes only push fresh per-type data into those
 * instances. Compare walks the same map with comparison data. Returning to the pool clears the
 * list so the next refresh rebuilds it.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public abstract class MasteryCollectionView<TData, TDataType> : ViewUI<TData>, ISetupable<Entity>, IPooled, IViewComparer<TData> where TData : IMasteryData<TDataType> where TDataType : System.Enum
    {
        [SerializeField]      
        private ListView m_listView = null;
        [SerializeField]      
        private ViewUI<MasteryUIData> m_masteryPrefab = null;
        
        private Entity m_target = Entity.Null;

        private Dictionary<TDataType, ViewUI<MasteryUIData>> m_instances = new Dictionary<TDataType, ViewUI<MasteryUIData>>();
        
        private bool m_initialized = false;

        protected abstract IEnumerable<TDataType> GetDataTypes();
        
        public void Setup(Entity data)
        {
            m_target = data;
        }

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            if (!Oblelin.Engine.GeneralECS.Common.ECS.Exists(m_target))
            {
                return;
            }

            // The map is cleared along with the list because Add throws on a key already present,
            // which includes a type returned twice by GetDataTypes.
            if (!m_initialized || instant)
            {
                m_listView.Clear();
                m_instances.Clear();
                
                foreach (var masteryType in GetDataTypes())
                {
                    var masteryView = m_listView.Add<ViewUI<MasteryUIData>>(m_masteryPrefab);
                    
                    m_instances.Add(masteryType, masteryView);
                }
                
                m_initialized = true;
            }
            
            // A type with no instance in the map is skipped rather than failing.
            foreach (var masteryType in GetDataTypes())
            {
                if (m_instances.TryGetValue(masteryType, out var masteryView))
                {
                    masteryView.Setup(MasteryDataHelper.GetMasteryUIData(Data, m_target, masteryType), process, instant, cancellationToken);
                }
            }
        }

        public void Compare(TData compareData, bool instant, IAnimationProcess process)
        {
            foreach (var masteryType in GetDataTypes())
            {
                if (m_instances.TryGetValue(masteryType, out var masteryView))
                {
                    ViewComparerExtensions.Compare(masteryView, MasteryDataHelper.GetMasteryUIData(compareData, m_target, masteryType), instant, process);
                }
            }
        }

        // IPooled methods
        void IPooled.OnStore()
        {
            // Resetting the flag makes the next Refresh rebuild; the map keeps its old entries
            // until that rebuild clears them.
            m_listView.Clear();
            m_initialized = false;
        }
    }
}

/*
 * Editor-facing switch for HQ connection debug rendering. The on/off state lives in the ECS world
 * as the presence of HQConnectionDebugRenderComponent entities. The serialized field only supplies
 * the value pushed into that state.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    [CreateAssetMenu(menuName = "Oblelin/HQConnection/SystemConfig")]
    internal class HQConnectionSystemConfig : SingletonScriptableObject<HQConnectionSystemConfig>
    {
        [SerializeField] bool m_enableDebugRender;

        public bool EnableDebugRender
        {
            get { return m_query.Query.CalculateEntityCount() > 0; }
            set
            {
                if (value)
                {
                    // Each true assignment creates another tag entity, and the getter stays true
                    // until a false assignment destroys all of them at once.
                    var entity = ECS.EntityManager.CreateEntity();
                    ECS.Add<HQConnectionDebugRenderComponent>(entity);
                }
                else
                {
                    ECS.EntityManager.DestroyEntity(m_query.Query);
                }
            }
        }
        
        void OnEnableChanged()
        {
            EnableDebugRender = m_enableDebugRender;
        }
        
        void OnEnable()
        {
            // Enabling the asset only ever turns rendering on; a false field leaves existing tag
            // entities in place.
            if (m_enableDebugRender)
            {
                EnableDebugRender = true;
            }
        }
        
        EntityQueryWrapper m_query = new EntityQueryWrapper(()=>ECS.EntityManager.CreateEntityQuery(
            ComponentType.ReadOnly<HQConnectionDebugRenderComponent>()
        ));
    }
}

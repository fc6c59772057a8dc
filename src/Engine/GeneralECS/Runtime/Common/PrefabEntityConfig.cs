using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Engine.GeneralECS.Runtime.Common
{
    /// <summary>
    /// An entity config whose entities are spawned as a game object from an addressable prefab.
    /// </summary>
    public class PrefabEntityConfig : EntityConfig
    {
        [SerializeField] private AssetReference m_prefab;

        public AssetReference Prefab => m_prefab;

        protected override void PopulateEntity(EntityManager entityManager, Entity entity)
        {
            base.PopulateEntity(entityManager, entity);
            entityManager.AddSharedComponentData(entity, new AssetReferenceComponent
            {
                Reference = m_prefab
            });
        }
    }
}

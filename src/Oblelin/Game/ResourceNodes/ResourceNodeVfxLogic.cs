/*
 * Spawns a resource node's disappearing particle effect, taking the prefab from the
 * ResourceNodeConfig looked up through the entity bound by Init. Init must run before
 * PlayDisappearingParticles because the config lookup uses that stored entity. If no prefab is
 * configured, the call does nothing.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceNodeVfxLogic : MonoBehaviour, IEntityRefHandler
    {
        [SerializeField]
        private Transform m_vfxSpawnTransform;

        [SerializeField]
        private ResourceNode_VFXDataHolder m_vfxDataHolder;

        private Entity m_entity;

        private GameObject m_vfxInstance;

        private ResourceNodeConfig Config => ECS.GetConfig<ResourceNodeConfig>(m_entity);

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
        }

        public void PlayDisappearingParticles()
        {
            var prefab = Config.DisappearingVfxPrefab;
            if (prefab == null)
                return;
            m_vfxInstance         = Instantiate(prefab, m_vfxSpawnTransform);
            m_vfxInstance.transform.position = m_vfxSpawnTransform.position;
        }
    }
}

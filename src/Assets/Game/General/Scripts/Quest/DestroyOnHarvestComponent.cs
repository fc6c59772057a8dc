/*
 * Ties a GameObject to an entity; the system destroys that GameObject when it still exists, then
 * strips the component from the entity.
 */
using Unity.Entities;
using UnityEngine;

namespace Assets.Game.General.Scripts.Quest {

    public class DestroyOnHarvestComponent : ISystemStateComponentData {
	    public GameObject Value;
    }

    internal partial class DestroyOnHarvestSystem : SystemBase {

        private void DestroyHarvested(Entity entity,DestroyOnHarvestComponent destroyOnHarvestComponent) {
	
			if (destroyOnHarvestComponent.Value != null) {
				Object.Destroy(destroyOnHarvestComponent.Value);
			}

			EntityManager.RemoveComponent<DestroyOnHarvestComponent>(entity);
	
	    }
    }
}

/*
 * Turns a switch-add-on event into ECS data. For each SWITCH_ADDON event, it finds the entry in
 * the building's add-on slot buffer whose slot index matches the request. It then tags that slot's
 * add-on entity with a switch component carrying the chosen add-on index. The listener is added in
 * OnCreate and removed in OnDestroy; OnUpdate is empty, so all work happens inside the event
 * callback.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Engine.Events;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    using Unity.Entities;
    
    public class BuildingAddOnSwitchRequestSystem : SystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            
            EventBus.AddListener<BuildingAddOnSwitchData>(BuildingEvents.SWITCH_ADDON, OnSwitchAddOnRequest);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            EventBus.RemoveListener<BuildingAddOnSwitchData>(BuildingEvents.SWITCH_ADDON, OnSwitchAddOnRequest);
        }


        protected override void OnUpdate()
        {
        }
        
        private void OnSwitchAddOnRequest(BuildingAddOnSwitchData data)
        {
            // The building entity named in the event must carry this buffer.
            var addOnBuffer = EntityManager.GetBuffer<BuildingAddOnSlotBufferComponent>(data.BuildingEntity);
            foreach (var componentData in addOnBuffer)
            {
                if (componentData.SlotIndex != data.SlotIndex)
                {
                    continue;
                }

                var addOnEntity = componentData.AddOnEntity;
                // BuildingAddOnSwitchSystem queries for this component on a later update and
                // performs the actual replacement.
                EntityManager.AddComponentData(addOnEntity, new BuildingAddOnSwitchComponent
                {
                    AddOnIndex = data.AddOnIndex
                });
                // Only the first matching slot is tagged; if no slot index matches, the event has
                // no effect.
                break;
            }
        }
    }
}

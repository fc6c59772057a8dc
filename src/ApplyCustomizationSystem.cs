/*
 * Flags each spawned entity that has customization and gender data with a request component, then
 * applies that entity's customization to the CustomizationLogic on its Unity instance and clears
 * the request. Both passes run on the main thread with immediate structural changes, so a request
 * added by the first pass is seen by the second within the same update.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.NpcStatistics;
using Unity.Collections;
using Unity.Entities;
using Unity.Profiling;
using UnityEngine;

public partial class ApplyCustomizationSystem : SystemBase
{
    // OnUpdate ecs main thread
    protected override void OnUpdate()
    {
        Entities.WithStructuralChanges()
            .WithName("OnUpdate_LambdaJob0")
            .WithAll<CustomizationComponent, GenderComponent, SpawnComponent>()
            .WithNone<NeedApplyCustomizationComponent>()
            .ForEach((Entity entity) =>
            {
                EntityManager.AddComponent<NeedApplyCustomizationComponent>(entity);
            }).Run();

        Entities.WithStructuralChanges()
            .WithName("OnUpdate_LambdaJob1")
            .WithAll<NeedApplyCustomizationComponent>()
            .ForEach((Entity entity, in UnityInstanceComponent instance, in CustomizationComponent customizationComponent, in GenderComponent gender) =>
            {
                // The request is removed below whether or not the instance carries a
                // CustomizationLogic.
                if (instance.Instance.TryGetComponent(out CustomizationLogic customization))
                {
                    // Entity data is pushed to the logic before Apply is called.
                    CharacterCustomizationUtils.SetEntityCustomization(customization, entity);
                    customization.Apply();
                }

                EntityManager.RemoveComponent<NeedApplyCustomizationComponent>(entity);
            }).Run();
    }
}

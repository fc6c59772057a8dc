/*
 * Spawns and destroys the aura VFX GameObjects that belong to preview aura entities, in three
 * main-thread passes with structural changes each update. The first pass instantiates a positive
 * or negative prefab for entities that show a radius preview but have no instance yet, places it
 * at a fixed height and scales it by the radius, then records it in PreviewAuraInstanceComponent.
 * That component marks the entity as handled, so it gets only one instance. The other two passes
 * destroy the GameObject and remove the component once either the show tag or the aura component
 * itself is gone.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraInstanceSystem : MainThreadSystemBase
    {
        const float AURA_Y_POSITION = 0.52f;

        /// <summary>
        /// Any HighlightType other than Positive falls through to the negative prefab.
        /// </summary>
        private GameObject GetPrefab(bool isPositive)
        {
            if (isPositive)
            {
                return SingletonScriptableObject<BasePlanningConfig>.Instance.PositiveAuraVFX;
            }
            return SingletonScriptableObject<BasePlanningConfig>.Instance.NegativeAuraVFX;
        }

        protected override void OnUpdate()
        {
            //Create an instance
            Entities
                .WithStructuralChanges()
                .WithNone<PreviewAuraInstanceComponent>()
                .WithAll<ShowRadiusPreviewAuraComponent, PreviewAuraComponent, LocalToWorld>()
                .ForEach((Entity entity, in PreviewAuraComponent previewAura, in LocalToWorld trs) =>
                {
                    //Create and add an instance gameobject
                    GameObject instanceGO = GetPrefab(previewAura.HighlightType == HighlightType.Positive);
                    // Uniform scale: a radius of 2.5 gives (2.5, 2.5, 2.5).
                    Vector3 scale = Vector3.one * previewAura.Radius;
                    
                    var position = new Vector3(trs.Position.x, AURA_Y_POSITION, trs.Position.z);
                    // Identity rotation, so the spawned effect ignores the entity's rotation.
                    var instance = Object.Instantiate(instanceGO, position, Quaternion.identity);
                    instance.transform.localScale = scale;

                    // Adding this component removes the entity from the WithNone query above, so
                    // later updates won't spawn a second instance.
                    EntityManager.AddComponentData(entity, new PreviewAuraInstanceComponent
                    {
                        Instance = instance
                    });
                })
                .Run();
            
            //Remove the instance when the radius preview component is removed
            Entities
                .WithStructuralChanges()
                .WithAll<PreviewAuraComponent, PreviewAuraInstanceComponent>()
                .WithNone<ShowRadiusPreviewAuraComponent>()
                .ForEach((Entity entity, in PreviewAuraInstanceComponent previewAuraInstanceComponent) =>
                {
                    // Runs when the show tag is removed but the aura component remains, so hiding
                    // a preview tears down its GameObject.
                    Object.Destroy(previewAuraInstanceComponent.Instance);
                    previewAuraInstanceComponent.Instance = null;
                    EntityManager.RemoveComponent<PreviewAuraInstanceComponent>(entity);
                    
                })
                .Run();
            
            //Remove the gameobject
            Entities
                .WithStructuralChanges()
                .WithAll<PreviewAuraInstanceComponent>()
                .WithNone<PreviewAuraComponent>()
                .ForEach((Entity entity, in PreviewAuraInstanceComponent previewAuraInstanceComponent) =>
                {
                    // Catches entities that lost PreviewAuraComponent itself, which the previous
                    // pass's WithAll filter cannot match, so no GameObject is left behind.
                    Object.Destroy(previewAuraInstanceComponent.Instance);
                    previewAuraInstanceComponent.Instance = null;
                    EntityManager.RemoveComponent<PreviewAuraInstanceComponent>(entity);
                })
                .Run();
        }
    }
}

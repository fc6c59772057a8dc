/*
 * Draws aura radii for debugging. OnCreate makes a singleton entity with DebugRendererComponent,
 * and ShowAuras and HideAuras add or remove ShowAurasComponent on it. The system updates only
 * while that tag exists. OnUpdate draws a quad at each aura's world position and rotation, scaled
 * by its radius.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Geometry;
using UnityEngine;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public class DebugAuraMaterialComponent : IEntityComponentConfig, IComponentData
    {
        [SerializeField]
        Material m_material;
        public Material Material => m_material;

        /// <summary>
        /// Adds this config object itself as a managed component, so the entity uses its serialized
        /// material.
        /// </summary>
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddComponentData(entity, this);
        }
    }

    public partial class DebugAuraRendererSystem : SystemBase
    {
        Mesh m_mesh;

        public void ShowAuras()
        {
            // GetSingletonEntity expects exactly one DebugRendererComponent entity, the one
            // created in OnCreate.
            var entity = GetSingletonEntity<DebugRendererComponent>();
            EntityManager.AddComponent<ShowAurasComponent>(entity);
        }

        public void HideAuras()
        {
            var entity = GetSingletonEntity<DebugRendererComponent>();
            EntityManager.RemoveComponent<ShowAurasComponent>(entity);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            
            m_mesh = MeshUtils.CreateQuad(0, 2, -1f, false);
            var entity = EntityManager.CreateEntity();
            EntityManager.AddComponent<DebugRendererComponent>(entity);
            // Adding or removing ShowAurasComponent therefore switches the whole system on or off.
            RequireSingletonForUpdate<ShowAurasComponent>();
        }

        void OnUpdate(Entity entity, DebugAuraMaterialComponent debugAuraMaterialComponent, 
            in AuraComponent auraComponent,
            in LocalToWorld localToWorld)
        {
            // Scale is uniform by Radius, so a radius of 3 gives a scale of (3, 3, 3).
            var matrix = Matrix4x4.TRS(localToWorld.Position, 
                localToWorld.Rotation,
                new Vector3(auraComponent.Radius, auraComponent.Radius, auraComponent.Radius));

            // Graphics.DrawMesh draws for one frame only, so the quad is submitted again on every
            // update, on layer 0 and for the main camera only.
            Graphics.DrawMesh(m_mesh, matrix, debugAuraMaterialComponent.Material, 0, Camera.main);
        }
    }
}

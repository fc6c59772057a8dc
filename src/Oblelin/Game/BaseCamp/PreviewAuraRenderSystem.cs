/*
 * Draws every preview aura straight to the screen with Graphics.DrawMesh, a quad at the entity's
 * full transform scaled by its radius, using the positive or negative happiness material. The
 * system is created disabled, and its mesh and materials are loaded only when it starts running.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Geometry;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraRenderSystem : MainThreadSystemBase
    {
        private Mesh m_mesh;
        private Material m_positiveVFX;
        private Material m_negativeVFX;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // While disabled, neither OnStartRunning nor OnUpdate runs, so nothing is drawn until
            // this system is enabled.
            Enabled = false;
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            // Loaded here rather than in OnCreate so the config is read only once the system
            // actually starts running; a new quad is built on each start.
            m_mesh = MeshUtils.CreateQuad();
            m_positiveVFX = SingletonScriptableObject<BasePlanningConfig>.Instance.PositiveHappinessAuraMaterial;
            m_negativeVFX = SingletonScriptableObject<BasePlanningConfig>.Instance.NegativeHappinessAuraMaterial;
        }

        protected override void OnUpdate()
        {
            Entities
                .WithAll<PreviewAuraComponent>()
                .ForEach((in LocalToWorld transform, in PreviewAuraComponent previewAura) =>
                {
                    // Unlike the GameObject instance, this keeps the entity's height and rotation;
                    // a radius of 3 draws the quad three times its size.
                    Matrix4x4 matrix = Matrix4x4.TRS(transform.Position, transform.Rotation, Vector3.one * previewAura.Radius);
                    var vfx = previewAura.HighlightType == HighlightType.Positive ? m_positiveVFX : m_negativeVFX;
                    // DrawMesh renders for the current frame only, so each aura must be reissued
                    // every update.
                    Graphics.DrawMesh(m_mesh, matrix, vfx, 0);
                })
                .WithoutBurst()
                .Run();
        }
    }
}

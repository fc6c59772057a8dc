/*
 * Debug overlay, active only when created explicitly, that draws a translucent quad over every
 * tile of the current zone map occupied by an existing entity. Each occupying entity gets a random
 * color, cached as its own material instance, so all its tiles share one stable color across
 * frames. Drawing happens on every update because Graphics.DrawMesh renders only for the frame it
 * is called in.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Rendering;
using Mesh = UnityEngine.Mesh;
using Math = System.Math;
using MapSettings = Oblelin.Game.BaseCamp.BasePlanning.Terrain.MapSettingsComponent;
using Random = UnityEngine.Random;

namespace Game.General.Scripts.Building
{
    [DisableAutoCreation]

    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [AlwaysUpdateSystem]
    public class OccupiedTilesDebugRenderSystem : SystemBase {
        private readonly Mesh m_mesh = Oblelin.Engine.Geometry.MeshUtils.CreateQuad();

        private bool m_render;
        private Dictionary<Entity, Material> m_colorsMap = new Dictionary<Entity, Material>();
        private CurrentZoneSystemGroup m_zoneProvider;

        private Material m_material;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_material = new Material(Shader.Find("Shader Graphs/EntityDebug"));
            m_material.SetFloat("_SurfaceType", 1);
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            // The zone buffer holds one entity per tile index, read directly as Entity.
            var map = EntityManager.GetBuffer<MapEntityData>(m_zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();

            for (int i = 0; i < map.Length; i++)
            {
                var building = map[i];
                // Skips tiles whose entity is Entity.Null or destroyed.
                if (EntityManager.Exists(building))
                {
                    
                    if (!m_colorsMap.ContainsKey(building))
                    {
                        // An alpha of 0.3 keeps the terrain under the overlay visible.
                        Color color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 0.3f);
                        var material = Object.Instantiate(m_material);
                        material.SetColor("_Color", color);
                        m_colorsMap.Add(building, material);
                    }

                    // Converts the buffer index back to grid coordinates; the +0.5 below centers
                    // the quad on that tile.
                    var coords = GridUtils.IndexToGrid(i, m_zoneProvider.MapSettings.MapSize);

                    UnityEngine.Graphics.DrawMesh(m_mesh, Matrix4x4.TRS(
                            new Vector3(coords.x + 0.5f, 0, coords.y + 0.5f),
                            Quaternion.identity,
                            new Vector3(0.5f, 0.5f, 0.5f)),
                        m_colorsMap[building], 0);
                }
            }
        }
    }
}

/*
 * HQConnectionComponent is a managed component. It pairs a connection graph with a dictionary of
 * FoundationType keyed by int index. HQConnectionDebugRenderSystem reads the graph through the
 * group's HQConnection. It draws a small green quad above each node that links to something other
 * than itself. Drawing happens only while an HQConnectionDebugRenderComponent singleton exists,
 * and the mesh and material are created when the system starts running and destroyed when it
 * stops.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class HQConnectionComponent : IComponentData, ICloneable
    {
        /// <summary>
        /// Both values are initial capacities, not limits.
        /// </summary>
        const int DEFAULT_CONNECTIONS_CAPACITY = 1000;
        const int DEFAULT_FOUNDATIONS_CAPACITY = 100;

        public ConnectionGraph Graph;
        public Dictionary<int, FoundationType> Foundations;

        public HQConnectionComponent()
        {
            Graph = new ConnectionGraph(DEFAULT_CONNECTIONS_CAPACITY);
            Foundations = new Dictionary<int, FoundationType>(DEFAULT_FOUNDATIONS_CAPACITY);
        }

        public object Clone()
        {
            // The object initializer replaces the default-capacity graph and dictionary built by
            // the constructor. The clone's dictionary is a separate collection, so adding or
            // removing entries in it leaves the original untouched.
            return new HQConnectionComponent() { Foundations = new Dictionary<int, FoundationType>(Foundations), Graph = new ConnectionGraph(Graph) };
        }
    }

    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    public class HQConnectionDebugRenderSystem : MainThreadSystemBase
    {
        private HQConnectionSystemGroup m_group;
        private Mesh m_mesh;
        private Material m_material;

        protected override void OnCreate()
        {
            base.OnCreate();

            // Because of this requirement, OnStartRunning and OnStopRunning follow the singleton's
            // appearance and removal.
            RequireSingletonForUpdate<HQConnectionDebugRenderComponent>();
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();

            m_group = World.GetOrCreateSystem<HQConnectionSystemGroup>();

            m_material = new Material(Shader.Find("Shader Graphs/EntityDebug"));
            m_material.SetColor("_Color", Color.green);
            m_mesh = Engine.Geometry.MeshUtils.CreateQuad(0, 2, -1f, false);
        }

        protected override void OnStopRunning()
        {
            base.OnStopRunning();

            // Destroying these here pairs with their creation in OnStartRunning, so repeated
            // start/stop cycles do not accumulate meshes or materials.
            GameObject.Destroy(m_mesh);
            GameObject.Destroy(m_material);
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var connections = m_group.HQConnection.Graph.GetConnections();

            var mapSettings = m_group.MapSettings;
            var mainCamera = Camera.main;
            foreach (var kvp in connections)
            {
                // Nodes with no neighbours, or with only a self-link, are skipped. For example,
                // key 5 with {5} is skipped, while key 5 with {5, 7} is drawn.
                if (kvp.Value.Count == 0 ||
                    (kvp.Value.Count == 1 && kvp.Value.Contains(kvp.Key)))
                    continue;

                int2 g = GridUtils.IndexToFoundationGrid(kvp.Key, mapSettings.MapSize, mapSettings.GridSize);
                // The quad is centred in its cell 1.2 units up. For g = (8, 4) and GridSize = (4,
                // 4), the position is (10, 1.2, 6).
                Graphics.DrawMesh(m_mesh, Matrix4x4.TRS(new Vector3(g.x + 0.5f * mapSettings.GridSize.x, 1.2f, g.y + 0.5f * mapSettings.GridSize.y), Quaternion.identity, new Vector3(0.5f, 0.5f, 0.5f)),
                    m_material, layer: 0, camera: mainCamera);
            }
        }
    }
}

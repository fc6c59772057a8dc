/*
 * Sets up the mouse grid system. It updates only while both queries match entities, one with
 * CurrentZoneComponent and MapSettingsComponent and one with MouseGridPositionComponent, and it
 * caches the main camera when it starts running.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Cursor = Oblelin.Game.UI.CursorUI;

namespace Oblelin.Game.BaseCamp.BasePlanning
{
    public partial class MouseGridPositionSystem : SystemBase
    {
        private Camera m_camera;

		protected override void OnCreate()
		{
			base.OnCreate();
			
			RequireForUpdate(EntityManager.CreateEntityQuery
			(
				ComponentType.ReadOnly<CurrentZoneComponent>(),
				ComponentType.ReadOnly<MapSettingsComponent>()
			));
			
			RequireForUpdate(EntityManager.CreateEntityQuery
			(
				ComponentType.ReadWrite<MouseGridPositionComponent>()
			));
			
		}
		protected override void OnStartRunning()
		{
			base.OnStartRunning();
			// The lookup runs only while no camera is cached, so later restarts keep the first
			// camera found.
			if (m_camera == null)
			{
				m_camera = Camera.main;
			}
		}
	}
}

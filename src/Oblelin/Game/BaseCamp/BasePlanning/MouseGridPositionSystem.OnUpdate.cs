using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Input;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning
{
    public partial class MouseGridPositionSystem
    {
        /// <summary>
        /// Casts the mouse ray of the cached camera onto the current zone's map and writes the
        /// resulting cell into every MouseGridPositionComponent.
        /// </summary>
        protected override void OnUpdate()
        {
            var ray = m_camera.ScreenPointToRay(InputManager.MousePosition);
            var mapSettings = GetEntityQuery(
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>()).GetSingleton<MapSettingsComponent>();

            Entities
                .WithoutBurst()
                .ForEach((ref MouseGridPositionComponent mouseGridPosition) =>
                {
                    GridPositionCalculator.CalculateGridPosition(ray, ref mouseGridPosition, in mapSettings);
                }).Run();
        }
    }
}

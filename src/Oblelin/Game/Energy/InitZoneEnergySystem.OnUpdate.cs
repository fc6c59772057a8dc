using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;

namespace Oblelin.Game.Energy
{

public partial class InitZoneEnergySystem
{
    /// <summary>
    /// Zone entities without a bank yet are set up once.
    /// </summary>
    protected override void OnUpdate()
    {
        Entities
            .WithAll<ZoneEntityComponent>()
            .WithNone<ZoneEnergyBankComponent>()
            .WithStructuralChanges()
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                Execute(entity);
            }).Run();
    }
}

}

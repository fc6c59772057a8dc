using Oblelin.Game.Visitor;
using Unity.Entities;

public partial class BaseNpcIconGenerateSystem
{
    /// <summary>
    /// Every newly created NPC gets its icon once.
    /// </summary>
    protected override void OnUpdate()
    {
        Entities
            .WithAll<BaseNPCComponent>()
            .WithNone<BaseNpcIconComponent>()
            .WithStructuralChanges()
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                HandleOnCreated(entity);
            }).Run();
    }
}

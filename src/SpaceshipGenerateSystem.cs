/*
 * On each new day, destroys every spaceship without a landing pad together with its passengers,
 * then generates that day's ships. All of these changes go into one end-simulation command buffer,
 * so they take effect together when it plays back.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Oblelin.Game.Visitor;
using Unity.Entities;

public class SpaceshipGenerateSystem : MainThreadSystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();
        // The update runs only while a NextDayComponent singleton exists.
        RequireSingletonForUpdate<NextDayComponent>();
    }

    protected override void OnUpdate()
    {
        var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
        
        Entities
            .WithAll<SpaceshipTagComponent>()
            .WithNone<HasLandingPadComponent>()
            .ForEach((Entity entity, DynamicBuffer<PassengerComponent> passengers) =>
            {
                foreach (var passenger in passengers)
                {
                    ecb.DestroyEntity(passenger.Passenger);
                }

                ecb.DestroyEntity(entity);
            })
            .Run();
        SpaceshipGenerator.GenerateDailyShips(ecb);
        // Registers this system's dependency so the command buffer is not played back before the
        // work that fills it is done.
        m_endSimulationEcbSystem.AddJobHandleForProducer(Dependency);
    }
}

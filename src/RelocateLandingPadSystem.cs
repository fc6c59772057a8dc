/*
 * Each frame, after static transforms update, copies the world pose of every landing pad's start
 * and end landing points from its scene object into the pad's start and end landing transform
 * components. Ship scene objects later read these components to place themselves. It runs on the
 * main thread without Burst because it reads managed scene objects.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Unity.Entities;
using UnityEngine;

[UpdateAfter(typeof(StaticTransformSystem))]
public class RelocateLandingPadSystem : MainThreadSystemBase
{
    protected override void OnUpdate()
    {
        Entities
            .WithAll<StaticTransformComponent>()
            .ForEach((UnityInstanceComponent instanceComponent,
                    ref StartLandingTransformComponent startTransformComponent,
                    ref EndLandingTransformComponent endTransformComponent) =>
            {
                var landingPad = instanceComponent.Instance;
                // A pad entity can exist before its scene object does; its stored poses stay
                // unchanged until the instance appears.
                if (landingPad == null)
                {
                    return;
                }

                var landingPadLogic = landingPad.GetComponent<LandingPadLogic>();
                var startPoint = landingPadLogic.LandStartPoint;
                var endPoint = landingPadLogic.LandEndPoint;
                
                startTransformComponent.Position = startPoint.position;
                startTransformComponent.Rotation = startPoint.rotation;
                
                endTransformComponent.Position = endPoint.position;
                endTransformComponent.Rotation = endPoint.rotation;
            })
            .WithoutBurst()
            .Run();
    }
}

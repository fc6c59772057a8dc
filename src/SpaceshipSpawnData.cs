/*
 * Spawn data naming a landing pad entity, and a component holding a landing start pose.
 */
using Unity.Entities;
using UnityEngine;

public struct SpaceshipSpawnData
{
    public Entity LandingPad;
}

public struct StartLandingTransformComponent : IComponentData
{
    public Vector3 Position;
    public Quaternion Rotation;
}

/*
 * Defines the asset config for sparkle prefab entities, holding the mastery points a pickup
 * grants. InitializeEntity adds save, static transform, world matrix, Static and sparkle
 * components after the base setup. InitializeZoneEntity adds only the spawn and static transform
 * components after its base setup.
 */
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
  [CreateAssetMenu(fileName = nameof(SparkleEntityConfig), menuName = "Oblelin/Config/SparkleEntity")]
  public class SparkleEntityConfig : PrefabEntityConfig
  {
    /// <summary>
    /// Points granted for each pickup. SparkleInteractionExecutor reads them through MasteryPoints.
    /// </summary>
    [SerializeField]
    private int m_masteryPoints = 1;

    public int MasteryPoints => m_masteryPoints;

    public override void InitializeEntity(Entity entity)
    {
      base.InitializeEntity(entity);

      EntityManager.AddComponent<Oblelin.Engine.Serialization.SaveEntityComponent>(entity);
      EntityManager.AddComponent<StaticTransformComponent>(entity);
      EntityManager.AddComponent<LocalToWorld>(entity);
      EntityManager.AddComponent<Static>(entity);
      EntityManager.AddComponent<SparkleComponent>(entity);
    }
    
    public override void InitializeZoneEntity(Entity entity)
    {
      base.InitializeZoneEntity(entity);
      EntityManager.AddComponent<Oblelin.Engine.GeneralECS.Common.SpawnComponent>(entity);
      EntityManager.AddComponent<StaticTransformComponent>(entity);
    }
  }
}

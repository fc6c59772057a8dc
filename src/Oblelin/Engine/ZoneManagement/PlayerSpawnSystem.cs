/*
 * Places the player when a zone that has a SpawnPlayerComponent loads. The pose comes from the HQ
 * when that is requested and found, and otherwise from a spawn point chosen by index. The player
 * singleton entity gets spawn, zone, transform and warp components. OnLoad then waits for its
 * Unity instance and hands a second wait, for the warp component to be removed, to the load
 * parameters; that wait dispatches PLAYER_CREATED.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Character;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    public class PlayerSpawnSystem : ZoneSystem
    {
        public override async Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            if (zone.TryGetComponent(out SpawnPlayerComponent spawnComponent))
            {
                var spawnIndex = 0;
                var spawnAtHQ = false;
                if (parameters.TryGet(out PlayerSpawnParameter playerSpawnParameter))
                {
                    spawnIndex = playerSpawnParameter.SpawnIndex;
                    spawnAtHQ = playerSpawnParameter.SpawnAtHQ;
                }

                var spawnPosition = Vector3.zero;
                var spawnRotation = Quaternion.identity;
                // The spawn point is used when HQ was not requested or no HQ position is found; in
                // the first case the short-circuit skips the HQ lookup.
                if (!spawnAtHQ || !Oblelin.Game.GameUtility.TryGetHQPosition(out spawnPosition, out spawnRotation))
                {
                    // Keeps the index inside the spawn list: with 3 points, 5 becomes 2 and -1
                    // becomes 0.
                    spawnIndex = Mathf.Clamp(spawnIndex, 0, spawnComponent.Count - 1);

                    var spawnPos = spawnComponent[spawnIndex];
                    spawnPosition = spawnPos.Position;
                    // Only yaw is applied, with Orientation taken as degrees around the Y axis.
                    spawnRotation = Quaternion.Euler(0, spawnPos.Orientation, 0);
                }

                try
                {
                    // Runs before the singleton is set up and removes any GameObject already
                    // tagged Player.
                    DestroyDuplicatePlayer();
                    
                    // Create entity from singleton
                    var playerEntity = GeneralECS.Common.ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);

                    GeneralECS.Common.ECS.EntityManager.AddComponent<SpawnComponent>(playerEntity);
                    GeneralECS.Common.ECS.EntityManager.AddSharedComponentData(playerEntity, new ZoneComponent {Zone = zone.Id});
                    
                    GeneralECS.Common.ECS.Add(playerEntity, new Unity.Transforms.Translation {Value = spawnPosition});
                    GeneralECS.Common.ECS.Add(playerEntity, new Unity.Transforms.Rotation {Value = spawnRotation});
                    GeneralECS.Common.ECS.Add(playerEntity, new WarpControllerComponent());

                    // Await
                    var query = GeneralECS.Common.ECS.EntityManager.CreateEntityQuery(
                        ComponentType.ReadOnly<GeneralECS.Common.UnityInstanceComponent>(),
                        ComponentType.ReadOnly<PlayerCharacterComponent>());
                    // Polls until an entity with both a Unity instance and the player character
                    // component exists; GetSingletonEntity below throws if more than one matches.
                    await TaskUtils.WaitUntil(() => query.CalculateEntityCount() > 0);

                    var entity = query.GetSingletonEntity();
                    
                    // This is not awaited here, so OnLoad completes once the instance exists and
                    // the warp wait is left to whatever awaits the parameters.
                    parameters.AddAwait(WaitForPlayerWarp(entity));
                }
                catch (Exception ex)
                {
                    // Setup failures are logged and swallowed, so the zone load goes on without a
                    // placed player.
                    Debug.LogException(ex);
                }
            }
        }

        private async Task WaitForPlayerWarp(Unity.Entities.Entity entity)
        {
            await TaskUtils.WaitUntil(() => !GeneralECS.Common.ECS.EntityManager.HasComponent<WarpControllerComponent>(entity));
            
            EventBus.Dispatch(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED);   
        }

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
        
        private void DestroyDuplicatePlayer()
        {
            // If the player already exists, destroy it
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player)
            {
                UnityEngine.Object.Destroy(player);
            }
        }
    }
}

/*
 * Spawns an AI character through its ECS entity config, then waits asynchronously for the SPAWN
 * event that reports the matching character logic.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public static class CharacterUtils
    {
        public struct SpawnOption
        {
            public Vector3 Position { get; set; }
            public Quaternion Rotation { get; set; }
            public AICharacterClass CharacterClass { get; set; }
        }
        
        /// <summary>
        /// The listener is registered before the entity is created and filters SPAWN events by
        /// entity. On a match it stores the character and invokes onAwakeCallback. The method then
        /// yields until a match arrives or the token is cancelled, and returns null on
        /// cancellation; the listener is removed on both paths.
        /// </summary>
        public static async Task<BaseCharacterLogic> SpawnCharacter(
            AICharacterEntityConfig entityConfig,
            SpawnOption spawnOption,
            Action<BaseCharacterLogic> onAwakeCallback = null,
            CancellationToken token = default)
        {
            BaseCharacterLogic character = null;
            Entity characterEntity = Entity.Null;
            var received = false;
            void Listener((Entity, BaseCharacterLogic) spawnData)
            {
                if (spawnData.Item1 == characterEntity)
                {
                    received = true;
                    character = spawnData.Item2;
                    onAwakeCallback?.Invoke(character); 
                }
            }
            
            EventBus.AddListener<(Entity, BaseCharacterLogic)>(CharacterEvents.SPAWN, Listener);
            characterEntity = entityConfig.CreateEntity(spawnOption.CharacterClass);
            // CreateEntity receives only the class; the position and rotation from SpawnOption are
            // applied afterwards as Translation and Rotation.
            ECS.Add(characterEntity, new Translation { Value = spawnOption.Position });
            ECS.Add(characterEntity, new Rotation { Value = spawnOption.Rotation });

            while (!received)
            {
                if (token.IsCancellationRequested)
                {
                    EventBus.RemoveListener<(Entity, BaseCharacterLogic)>(CharacterEvents.SPAWN, Listener);
                    return null;
                }

                await Task.Yield();
            }
            EventBus.RemoveListener<(Entity, BaseCharacterLogic)>(CharacterEvents.SPAWN, Listener);
            return character;
        }
    }
}

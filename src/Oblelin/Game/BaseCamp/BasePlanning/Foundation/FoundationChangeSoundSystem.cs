/*
 * Plays a deny sound or a place sound for each foundation sound request entity, then destroys that
 * entity so each request is heard once. A single persistent GameObject is the emitter for every
 * request. Before each sound is posted, the emitter is moved to the centre of that request's
 * rectangle.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class FoundationChangeSoundSystem : MainThreadSystemBase
    {
        private GameObject m_soundEmitter;


        protected override void OnCreate()
        {
            base.OnCreate();
            m_soundEmitter = new GameObject(nameof(FoundationChangeSoundSystem));
            // DontDestroyOnLoad keeps the emitter alive across scene loads, so it is removed only
            // when OnDestroy runs.
            Object.DontDestroyOnLoad(m_soundEmitter);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Object.Destroy(m_soundEmitter);
        }


        protected override void OnUpdate()
        {
            // The Temp buffer is played back and disposed in the same update.
            var ecb = new EntityCommandBuffer(Allocator.Temp);

            Entities.WithoutBurst().ForEach((Entity entity, in FoundationBuildSoundComponent soundComponent) =>
            {
                Vector2 middlePoint = soundComponent.Rect.center;
                m_soundEmitter.transform.position = middlePoint.ToVector3XZ();
                if (soundComponent.Deny)
                    SingletonScriptableObject<BasePlanningConfig>.Instance.DenyBuildFoundationSound.Post(m_soundEmitter);
                else
                    SingletonScriptableObject<BasePlanningConfig>.Instance.ClickToPutFoundationSound.Post(m_soundEmitter);
                // Destruction is queued rather than done directly, because structural changes are
                // not made while the ForEach is iterating. The queued destruction is applied by
                // Playback after the loop.
                ecb.DestroyEntity(entity);
            }).Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}

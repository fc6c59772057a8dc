using System.Collections.Generic;
using Oblelin.Engine;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    /// <summary>
    /// Plays lite dialog lines on the subtitle widget and knows where each registered actor stands
    /// in the scene.
    /// </summary>
    public class LiteDialogManager : MonoSingleton<LiteDialogManager>
    {
        [SerializeField] private LiteDialog m_liteDialog;

        private readonly Dictionary<LiteDialogActor, Transform> m_actors = new Dictionary<LiteDialogActor, Transform>();

        /// <summary>
        /// Registering an actor again replaces its transform.
        /// </summary>
        public void RegisterActor(LiteDialogActor actor, Transform actorTransform)
        {
            m_actors[actor] = actorTransform;
        }

        public void UnregisterActor(LiteDialogActor actor)
        {
            m_actors.Remove(actor);
        }

        /// <summary>
        /// False when the actor is not registered or its transform has been destroyed.
        /// </summary>
        public bool TryGetActorTransform(LiteDialogActor actor, out Transform actorTransform)
        {
            return m_actors.TryGetValue(actor, out actorTransform) && actorTransform != null;
        }

        public IDialog PlayDialog(LiteDialogActor actor, LiteDialogEntry entry, Entity actorEntity)
        {
            return m_liteDialog.Play(actor, entry, actorEntity);
        }
    }
}

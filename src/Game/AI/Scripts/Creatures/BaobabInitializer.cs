/*
 * Passes one ECS entity, with the shared EntityManager, to each IEntityRefHandler on this
 * GameObject and its active children.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Game.AI.Scripts.Creatures
{
    public class BaobabInitializer : MonoBehaviour
    {
        public void Init(Entity entity)
        {
            foreach (var IEntityRefHandler in GetComponentsInChildren<IEntityRefHandler>())
            {
                IEntityRefHandler.Init(ECS.EntityManager, entity);
            }
        }
    }
}

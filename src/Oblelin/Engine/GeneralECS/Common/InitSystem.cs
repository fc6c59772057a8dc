/*
 * An empty system that only calls the base OnCreate and does no work on update.
 */
using Unity.Entities;
using Unity.Transforms;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Oblelin.Engine.GeneralECS.Common
{
    public class InitSystem : SystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnUpdate()
        {
        }
    }
}

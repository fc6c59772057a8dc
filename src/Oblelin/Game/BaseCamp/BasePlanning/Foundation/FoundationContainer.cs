using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    /// <summary>
    /// The base camp scene's parent of the foundation models, handed to FoundationInstanceSystem when
    /// the scene loads.
    /// </summary>
    public class FoundationContainer : MonoBehaviour
    {
        private void Awake()
        {
            ECS.GetExistingSystem<FoundationInstanceSystem>().SetContainer(gameObject);
        }
    }
}

using System.Collections;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Engine
{
    public static class NavMeshSurfaceExtensions
    {
        /// <summary>
        /// Bypasses bug that prevents scale of NavMeshSurface from affecting the NavMeshBuilder
        /// </summary>
        public static IEnumerator BuildNavMeshAsync(this NavMeshSurface surface)
        {
            // Placing the data at the surface's transform makes the built mesh follow the object's
            // position and rotation.
            NavMeshData navMeshData = new NavMeshData(surface.agentTypeID)
            {
                name = surface.gameObject.name,
                position = surface.transform.position,
                rotation = surface.transform.rotation
            };

            // Keeps the surface's own agent out of the collected geometry.
            surface.ignoreNavMeshAgent = true;
            AsyncOperation op = surface.UpdateNavMesh(navMeshData);
            // Suspends the coroutine until the background build finishes.
            yield return op;

            //If surface was already being used it says hello bye bye👋
            //Very sad to watch but necessary to send it safely away
            surface.RemoveData();

            //Welcome to the party pal
            surface.navMeshData = navMeshData;
            // Only an active surface registers its data; an inactive one keeps it assigned for
            // when it is enabled.
            if (surface.isActiveAndEnabled == true)
            {
                surface.AddData();
            }
        }

        /// <summary>
        /// Similar to BuildNavMeshAsync but instead tries to update navmesh if possible
        /// </summary>
        public static IEnumerator UpdateNavMeshAsync(this NavMeshSurface surface)
        {
            //Update if possible
            if (surface.navMeshData)
            {
                surface.ignoreNavMeshAgent = true;
                yield return surface.UpdateNavMesh(surface.navMeshData);
                yield break;
            }

            //Otherwise Build
            NavMeshData navMeshData = new NavMeshData(surface.agentTypeID)
            {
                name = surface.gameObject.name,
                position = surface.transform.position,
                rotation = surface.transform.rotation
            };

            surface.ignoreNavMeshAgent = true;
            AsyncOperation op = surface.UpdateNavMesh(navMeshData);
            yield return op;

            //If surface was already being used it says hello bye bye👋
            //Very sad to watch but necessary to send it safely away
            surface.RemoveData();

            //Welcome to the party pal
            surface.navMeshData = navMeshData;
            if (surface.isActiveAndEnabled == true)
            {
                surface.AddData();
            }
        }
    }
}

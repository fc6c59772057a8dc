using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    //extensions for a Gameobject
    public static class IRefreshableExtensions
    {
        /// <summary>
        /// Refresh the all refreshables of the given gameobject
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="includeInactive"></param>
        /// <param name="instant"></param>
        /// <returns> A Task that resolve when the all refreshales are refreshed</returns>
        public static Task Refresh(this GameObject gameObject, bool includeInactive = false, bool instant = false)
        {
            // The list is the shared static cache. It is copied before the refreshables run,
            // because a nested Refresh inside one of them would overwrite it.
            var refreshables = new List<IRefreshable>(ComponentCache<IRefreshable>.GetComponentsInChildren(gameObject, includeInactive));
            var count = refreshables.Count;
            // Every refreshable adds its animation to a single process, so the returned task waits
            // for all of them.
            var process = AnimationFactory.Create();
            for (int i = 0; i < count; i++)
            {
                refreshables[i].Refresh(process, instant);
            }

            return process.Wait();
        }
    }
}

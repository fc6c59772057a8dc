/*
 * Keeps a static registry of active impact sources and a parallel list of their encoded impacts.
 * Subclasses register and unregister themselves, and UpdateImpacts refreshes every slot from its
 * source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Grass
{
    [ExecuteInEditMode]
    public abstract class ImpactSource : MonoBehaviour
    {
        private static List<ImpactSource> s_impactSourcesList = new List<ImpactSource>();
        private static List<Vector4> s_impacts = new List<Vector4>();

        public static List<Vector4> Impacts => s_impacts;

        protected void AddImpact()
        {
            s_impactSourcesList.Add(this);
            s_impacts.Add(new Vector4());
        }

        public static void UpdateImpacts()
        {
            for (var i = 0; i < s_impacts.Count; i++)
            {
                s_impacts[i] = s_impactSourcesList[i].EncodeImpact();
            }
        }

        /// <summary>
        /// A source that is not registered removes nothing.
        /// </summary>
        protected void RemoveImpact()
        {
            if (s_impactSourcesList.Remove(this))
            {
                // The last slot is dropped rather than the source's own, since UpdateImpacts
                // rewrites every slot from the source list; only the two counts must stay equal.
                s_impacts.RemoveAt(s_impacts.Count - 1);
            }
        }

        protected abstract Vector4 EncodeImpact();
    }
}

/*
 * Transform helpers for clearing a hierarchy and for finding a named node in it.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Destroys all children objects
        /// </summary>
        /// <param name="transform"></param>
        public static void DestroyChildrenGameObjects(this Transform transform)
        {
            // Iterates from the last child; Object.Destroy is deferred, so the child count and
            // indices stay valid through the loop.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
        
        /// <summary>
        /// 在子物体遍历寻找相应物体
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform FindChildInHierarchy(this Transform parent, string name)
        {
            // Searches depth-first, checking each node before its children. The transform itself
            // can be returned, and among children the first in sibling order whose subtree has a
            // match wins.
            if (parent.name == name)
            {
                return parent;
            }

            int childCount = parent.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform result = FindChildInHierarchy(parent.GetChild(i), name);
                if (result != null)
                {
                    return result;
                }
            }

            // Returns null only after every descendant has been checked.
            return null;
        }
    }
}

/*
 * Rebinds skinned mesh renderers to same-named transforms under a new hierarchy, looked up by name
 * through FindChildInHierarchy on the target. The collection overloads stop at the first renderer
 * that fails, leaving earlier ones already rebound. The BoneCache overloads change nothing and
 * report success.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class SkinnedMeshExtensions
    {
        public static bool TryRestoreBoneRefs(this IEnumerable<SkinnedMeshRenderer> skinnedMeshRenderers, BoneCache target)
        {
            foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
            {
                if (!TryRestoreBoneRefs(skinnedMeshRenderer, target))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool TryRestoreBoneRefs(this SkinnedMeshRenderer skinnedMeshRenderer, BoneCache target)
        {
            //We can't restore the ref when the target is a bone cache, since transforms don't exist
            return true;
        }

        public static bool TryRestoreBoneRefs(this IEnumerable<SkinnedMeshRenderer> skinnedMeshRenderers, Transform target)
        {
            foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
            {
                if (!TryRestoreBoneRefs(skinnedMeshRenderer, target))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool TryRestoreBoneRefs(this SkinnedMeshRenderer skinnedMeshRenderer, Transform target)
        {
            // A fresh array is filled so the renderer keeps its old bones until every lookup
            // succeeds; null slots stay null.
            var bones = new Transform[skinnedMeshRenderer.bones.Length];
            for (int i = 0; i < skinnedMeshRenderer.bones.Length; ++i)
            {
                if (skinnedMeshRenderer.bones[i] != null)
                {
                    var bone = target.FindChildInHierarchy(skinnedMeshRenderer.bones[i].name);
                    // Failing here returns before any assignment, so the renderer is left
                    // unchanged.
                    if (bone == null)
                    {
                        Debug.LogError($"Failed to retarget bone '{skinnedMeshRenderer.bones[i].name}'", skinnedMeshRenderer);
                        return false;
                    }

                    bones[i] = bone;
                }
            }


            // The root bone's name is read, so rootBone must be assigned; the root is set before
            // the bones array.
            skinnedMeshRenderer.rootBone = target.FindChildInHierarchy(skinnedMeshRenderer.rootBone.name);
            skinnedMeshRenderer.bones = bones;
            return true;
        }
    }

}

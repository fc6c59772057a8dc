/*
 * Keeps a list of root ReddotNode trees and, for each full path, the set of context objects that
 * currently keep that path's dot on. Activating a path creates any missing nodes, making a new
 * root from the first segment if needed, then adds the context and turns on the node's own flag.
 * Deactivating removes the context and turns the flag off only when no contexts remain. The lookup
 * and setter methods return false or do nothing while no instance exists. Listeners follow changes
 * through the static events, which fire before and after each context change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;

namespace Oblelin.Engine.UI.Reddot
{
    public class ReddotManager : InitializableMonoSingleton<ReddotManager>
    {
        public static event Action<string> OnPathAdded;
        public static event Action<string> OnPathRemoved;
        public static event PathEvent BeforePathHighlightActivate;
        public static event PathEvent OnPathHighlightActivated;
        public static event PathEvent BeforePathHighlightDeactivate;
        public static event PathEvent OnPathHighlightDeactivated;
        public static event PathEvent OnPathInteracted;
        public static event Action OnDataCleared;
        public delegate void PathEvent(string path, object context);
        
        /// <summary>
        /// Shared sentinel passed as the context by callers that have no data. EmptyContext does
        /// not override equality, so contexts match it by reference.
        /// </summary>
        public static readonly object EmptyContextObject = new EmptyContext();
        
        private class EmptyContext
        {
            public override string ToString()
            {
                return _text;
            }

            private static readonly string _text = "Empty Context";
        }

        private List<ReddotNode> m_roots = new List<ReddotNode>();
        /// <summary>
        /// Maps a full path to the objects currently keeping that path's dot on. A path's set can
        /// stay in the map, empty, after its last context is removed.
        /// </summary>
        private Dictionary<string, HashSet<object>> m_pathToContexts = new Dictionary<string, HashSet<object>>();
        
        private static bool HasInstance => Instance != null;
        public override IEnumerable<Type> Dependencies => null;
        
        /// <summary>
        /// Empties the context map first, then detaches every tree and clears the root list, so
        /// OnDataCleared subscribers see a fully empty state. RemoveChildrenNodes also drops each
        /// root's own listeners.
        /// </summary>
        public override Task Deinit()
        {
            var breakPathToContexts = new Dictionary<string, HashSet<object>>(m_pathToContexts);
            m_pathToContexts.Clear();

            var breakRoots = this.m_roots;
            for (int i = 0, count = breakRoots.Count; i < count; i++)
            {
                breakRoots[i].RemoveChildrenNodes();
            }
            breakRoots.Clear();

            OnDataCleared?.Invoke();
            return Task.CompletedTask;
        }

        public override Task Init()
        {
            return Task.CompletedTask;
        }

        public static bool TryGetCurrentRoots(out IReadOnlyList<ReddotNode> roots)
        {
            roots = null;
            if (!HasInstance)
            {
                return false;
            }

            roots = Instance.m_roots;
            return true;
        }

        /// <summary>
        /// Gives the context set for an exact full path. It returns false when no context was ever
        /// added under that path, even if the node exists.
        /// </summary>
        public static bool TryGetContextSet(string path, out ReadOnlySet<object> readonlySet)
        {
            readonlySet = null;
            if (! HasInstance)
            {
                return false;
            }

            if (Instance.m_pathToContexts.ContainsKey(path))
            {
                var set = Instance.m_pathToContexts[path];
                readonlySet = new ReadOnlySet<object>(set);
                return true;
            }
            return false;
        }
        
        public static bool HasActivatedContext(string path)
        {
            if (!HasInstance)
            {
                return false;
            }

            // The count check is needed because deactivation removes contexts but leaves the
            // path's key in place.
            return Instance.m_pathToContexts.ContainsKey(path) && Instance.m_pathToContexts[path].Count > 0;
        }

        /// <summary>
        /// Prunes, in every tree, each descendant whose subtree has no activated node. Roots are
        /// not removed here.
        /// </summary>
        public static void RemoveDeadNodes()
        {
            if (!HasInstance)
            {
                return;
            }

            var roots = Instance.m_roots;
            for (int i = 0; i < roots.Count; i++)
            {
                roots[i].RemoveDeadNodes();
            }
        }
        
        /// <summary>
        /// A path without a separator is compared against root paths only. Otherwise each root
        /// walks down segment by segment, and the first match wins.
        /// </summary>
        public static bool TryGetNodeByPath(string path, out ReddotNode node)
        {
            node = null;
            if (!HasInstance)
            {
                return false;
            }


            var roots = Instance.m_roots;
            if (path.IndexOf(ReddotUtils.SPLIT_CHAR) < 0)
            {
                for (int i = 0; i < roots.Count; i++)
                {
                    if (roots[i].FullPath == path)
                    {
                        node = roots[i];
                        return true;
                    }
                }

                return false;
            }

            var added = false;
            for (int i = 0; i < roots.Count; i++)
            {
                added |= roots[i].TryGetNodeByPath(path, out node);
                if (added)
                {
                    OnPathAdded?.Invoke(path);
                    return true;
                }
            }
            
            return false;
        }

        public static bool IsDotActivateWithEmptyContext(string path)
        {
            return IsDotActivateWithData(path, EmptyContextObject);
        }

        /// <summary>
        /// When contexts exist for the path, the answer is whether targetData is among them.
        /// Otherwise it falls back to the node's IsActivated, which includes descendants. For
        /// example, with only "a/b" activated and no context set for "a", any targetData gives true
        /// for "a".
        /// </summary>
        public static bool IsDotActivateWithData(string path, object targetData)
        {
            if (!HasInstance)
            {
                return false;
            }

            if (Instance.m_pathToContexts.ContainsKey(path))
            {
                return Instance.m_pathToContexts[path].Contains(targetData);
            }

            var roots = Instance.m_roots;
            for (int i = 0; i < roots.Count; i++)
            {
                if (roots[i].TryGetNodeByPath(path, out var node))
                {
                    return node.IsActivated;                    
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a new top-level node. A duplicate full path returns false and raises no event.
        /// </summary>
        public static bool TryAddRoot(string tagName)
        {
            //tagName must not contain SPLIT_CHAR
            if (!HasInstance || tagName.IndexOf(ReddotUtils.SPLIT_CHAR) > 0)
            {
                return false;
            }

            var roots = Instance.m_roots;
            for (int i = 0; i < roots.Count; i++)
            {
                if (roots[i].FullPath == tagName)
                {
                    return false;
                }
            }
            
            roots.Add(new ReddotNode(tagName));
            OnPathAdded?.Invoke(tagName);
            return true;
        }

        public static void NotifyInteracted(string path, object context)
        {
            OnPathInteracted?.Invoke(path, context);
        }
        
        public static bool TrySetDotActivationByPathWithEmptyContext(string path, bool activate)
        {
            return TrySetDotActivationByPath(path, activate, EmptyContextObject);
        }
        
        /// <summary>
        /// Routes to the activate or deactivate branch. Both return false when the call changes
        /// nothing, so callers can tell a duplicate or missing context from a real change.
        /// </summary>
        public static bool TrySetDotActivationByPath(string path, bool activate, object context)
        {
            if (!HasInstance)
            {
                return false;
            }

            if (!activate)
            {
                return TrySetDotDeactivatedByPath(path, context);
            }

            return TrySetDotActivatedByPath(path, context);
        }
        
        private static bool TrySetDotActivatedByPath(string path, object context)
        {
            
            // A missing node is created here. In that case targetNode stays null and is looked up
            // again after the context is recorded.
            if (!TryGetNodeByPath(path, out var targetNode) && ! TryAddPathIfDunExist(path))
            {
                return false;
            }

            var dic = Instance.m_pathToContexts;
            HashSet<object> contexts;
            
            if (dic.ContainsKey(path))
            {
                contexts = dic[path];
            }
            else
            {
                contexts = new HashSet<object>();
                dic.Add(path, contexts);
            }

            // A context that is already present leaves the dot and the events untouched.
            if (contexts.Contains(context)) return false;

            // The before-event fires ahead of any state change, and the after-event fires once the
            // node's flag is set.
            BeforePathHighlightActivate?.Invoke(path, context);
            contexts.Add(context);
            
            if (targetNode == null)
            {
                 TryGetNodeByPath(path, out targetNode);
            }
            
            // SetSelfActivate ignores repeats, so adding a second context to a node already
            // self-activated raises no node event.
            targetNode.SetSelfActivate(true);
            OnPathHighlightActivated?.Invoke(path, context);
            return true;
        }
        

        private static bool TrySetDotDeactivatedByPath(string path, object context)
        {
            if (!TryGetNodeByPath(path, out var targetNode))
            {
                return false;
            }

            if (!Instance.m_pathToContexts.ContainsKey(path))
            {
                return false;
            }
            
            if (context == null)
                return false;
            
            var contexts = Instance.m_pathToContexts[path];
            if (contexts.Contains(context))
            {
                BeforePathHighlightDeactivate?.Invoke(path, context);
                contexts.Remove(context);
                // The node's own flag is cleared only when the last context leaves. With contexts
                // {A, B}, removing A keeps the dot and removing B then clears it.
                if (contexts.Count < 1)
                {
                    targetNode.SetSelfActivate(false);
                }
                OnPathHighlightDeactivated?.Invoke(path, context);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries each root in order and stops at the first one that takes the path, raising
        /// OnPathAdded once.
        /// </summary>
        private static bool TryAddPathIfDunExist(string path)
        {
            if (!HasInstance)
            {
                return false;
            }

            var roots = Instance.m_roots;
            var added = false;
            for (int i = 0; i < roots.Count; i++)
            {
                added |= roots[i].TryAddPathIfNotExist(path);
                if (added)
                {
                    OnPathAdded?.Invoke(path);
                    return true;
                }
            }
            
            // Reached only when no root could take the path, so the first segment becomes a new
            // root. For "a/b/c" that root is "a"; a path with no separator becomes the root itself.
            var splitIndex = path.IndexOf(ReddotUtils.SPLIT_CHAR);
            if (splitIndex < 0)
            {
                return TryAddRoot(path);
            }
            if (TryAddRoot(path.Substring(0, splitIndex)))
            {
                // The root just added is last in the list, so the rest of the path is built under
                // it.
                added = roots[roots.Count - 1].TryAddPathIfNotExist(path);
                if (added)
                {
                    OnPathAdded?.Invoke(path);
                }

                return added;
            }

            return false;
        }
    }
}

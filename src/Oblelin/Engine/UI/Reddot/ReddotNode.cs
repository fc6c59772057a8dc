/*
 * Models one node in a tree addressed by full paths, whose segments are separated by
 * ReddotUtils.SPLIT_CHAR. Each node stores its full path and its last segment. The recursive walks
 * (add, contains, lookup and set) match one segment per level by passing the index where the next
 * segment starts, so "a/b/c" is matched as "a" at 0, "b" at 2 and "c" at 4. A node counts as
 * activated when its own flag or any descendant's flag is on. Each parent subscribes to its
 * children's OnActivated, so a change raises OnActivatedCountChanged on the parent and keeps
 * climbing for as long as an ancestor's combined state flips.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Engine.UI.Reddot
{
    public class ReddotNode
    {
        /// <summary>
        /// Current is read from the node when the struct is built, so it must be created after the
        /// node's state has changed.
        /// </summary>
        public readonly struct ActivatedEventData
        {
            public readonly bool Previous;
            public readonly bool Current;
            public readonly ReddotNode Node;

            public ActivatedEventData(ReddotNode node, bool previous)
            {
                Node = node;
                Previous = previous;
                Current = node.IsActivated;
            }
        }

        public readonly struct ActivatedCountEventData
        {
            public readonly int Previous;
            public readonly int Current;
            public readonly ReddotNode Node;

            public ActivatedCountEventData(ReddotNode node, int previous)
            {
                Node = node;
                Previous = previous;
                Current = node.ActivatedDotCount;
            }
        }
        
        public event Action<ActivatedEventData> OnActivated;
        public event Action<ActivatedCountEventData> OnActivatedCountChanged;

        private string m_fullPath;
        private string m_shortName;

        private List<ReddotNode> m_childrenDotNodeList = new List<ReddotNode>();

        private bool m_selfActive;

        public string FullPath => m_fullPath;
        public string ShortName => m_shortName;
        public IReadOnlyList<ReddotNode> ChildrenDotNodeList => m_childrenDotNodeList;
        public bool IsLeafNode => m_childrenDotNodeList == null || m_childrenDotNodeList.Count < 1;

        /// <summary>
        /// Walks the whole subtree on each read and returns true as soon as any descendant has its
        /// own flag set.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                {
                    if (m_childrenDotNodeList[i].IsActivated)
                        return true;
                }

                return m_selfActive;
            }
        }
        
        /// <summary>
        /// Counts the direct children that are activated.
        /// </summary>
        public int ActivatedDotCount
        {
            get
            {
                var count = 0;
                for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                {
                    count += m_childrenDotNodeList[i].IsActivated ? 1 : 0;
                }
                
                return count;
            }
        }
        
        public ReddotNode(string fullPath)
        {
            m_fullPath = fullPath;
            // The short name is the text after the last separator: "a/b/c" gives "c", and a path
            // without a separator is its own short name.
            var charIndex = m_fullPath.LastIndexOf(ReddotUtils.SPLIT_CHAR);
            if (charIndex < 0)
            {
                m_shortName = m_fullPath;
            }
            else
            {
                m_shortName = m_fullPath.Substring(charIndex + 1);
            }
            
            m_childrenDotNodeList = new List<ReddotNode>();
        }

        /// <summary>
        /// Raises OnActivated only when the own flag actually changes. Previous is the old own flag
        /// while Current is the combined IsActivated, so the two can be equal when a child is
        /// already active.
        /// </summary>
        public void SetSelfActivate(bool activate)
        {
            if (m_selfActive == activate)
            {
                return;
            }

            var prev = m_selfActive;
            m_selfActive = activate;
            var eventData = new ActivatedEventData(this, prev);
            OnActivated?.Invoke(eventData);
        }
        
        /// <summary>
        /// Returns true only when a node was created. For example, adding "a/b/c" to a root "a"
        /// with no children: "a" matches at 0 and no child takes the rest, so the child "a/b" is
        /// created from the prefix up to the next separator. The call then recurses into it at
        /// index 2, and it adds "a/b/c" as its own child.
        /// </summary>
        public bool TryAddPathIfNotExist(in string fullPath, int tagStartIndex = 0)
        {
            if (DoesMatchSelfTag(fullPath, tagStartIndex))
            {
                var splitIndex = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, tagStartIndex);
                if (splitIndex > -1)
                {
                    // An existing child that matches the next segment gets the rest of the path
                    // first, so shared prefixes are reused instead of duplicated.
                    for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                    {
                        if (m_childrenDotNodeList[i].TryAddPathIfNotExist(fullPath, splitIndex + 1))
                        {
                            return true;
                        }
                    }

                    var input = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, splitIndex + 1);
                    if (input > -1)
                    {
                        // This branch runs when at least two more segments remain. Only the next
                        // level is created here, and the recursion builds the rest.
                        var added = TryAddChildNode(fullPath.Substring(0, input));
                        if (added)
                        {
                            return m_childrenDotNodeList[m_childrenDotNodeList.Count - 1].TryAddPathIfNotExist(fullPath, splitIndex + 1);
                        }
                    }
                    else
                    {
                        // Only the final segment remains, so it is added directly, and a duplicate
                        // returns false.
                        return TryAddChildNode(fullPath);
                    }

                    return false;
                }
                else
                {
                    // Reached when this node's segment is the last one; the path already exists.
                    return false;
                }
            }

            return false;
        }

        //return successful or failed
        public bool TryAddChildNode(string fullPath)
        {
            // A full path already held by a direct child is rejected. New children are wired to
            // OnChildNodeActivated so that their changes reach this node.
            for (int i = 0; i < m_childrenDotNodeList.Count; i++)
            {
                if (m_childrenDotNodeList[i].FullPath == fullPath)
                {
                    return false;
                }
            }

            var node = new ReddotNode(fullPath);
            node.OnActivated += OnChildNodeActivated;
            m_childrenDotNodeList.Add(node);
            return true;
        }

        /// <summary>
        /// True when the path ends at this node or at one of its descendants.
        /// </summary>
        public bool ContainsNode(string fullPath, int tagStartIndex = 0)
        {
            if (DoesMatchSelfTag(fullPath, tagStartIndex))
            {
                var splitIndex = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, tagStartIndex);
                if (splitIndex > -1)
                {
                    for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                    {
                        if (m_childrenDotNodeList[i].ContainsNode(fullPath, splitIndex + 1))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                return true;
            }

            return false;
        }
        
        public bool TryGetNodeByPath(string fullPath, out ReddotNode node, int tagStartIndex = 0)
        {
            node = null;
            if (DoesMatchSelfTag(fullPath, tagStartIndex))
            {
                var splitIndex = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, tagStartIndex);
                if (splitIndex > -1)
                {
                    for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                    {
                        if (m_childrenDotNodeList[i].TryGetNodeByPath(fullPath, out node, splitIndex + 1))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    node = this;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the own flag of the node at the end of the path directly, without going through
        /// ReddotManager's context sets.
        /// </summary>
        public bool TrySetActivateByPath(string fullPath, bool activate, int tagStartIndex = 0)
        {
            if (DoesMatchSelfTag(fullPath, tagStartIndex))
            {
                var splitIndex = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, tagStartIndex);
                if (splitIndex > -1)
                {
                    for (int i = 0; i < m_childrenDotNodeList.Count; i++)
                    {
                        if (m_childrenDotNodeList[i].TrySetActivateByPath(fullPath, activate, splitIndex + 1))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    SetSelfActivate(activate);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prunes children depth first. A child whose subtree has no activated node loses its
        /// listeners and is removed, and i is stepped back so the next child is not skipped.
        /// </summary>
        public void RemoveDeadNodes()
        {
            for (int i = 0; i < m_childrenDotNodeList.Count; i++)
            {
                var child = m_childrenDotNodeList[i];
                child.RemoveDeadNodes();
                if (! child.IsActivated)
                {
                    child.RemoveListeners();
                    m_childrenDotNodeList.RemoveAt(i);
                    i--;
                }
            }
        }
        
        public void RemoveListeners()
        {
            OnActivated = null;
            OnActivatedCountChanged = null;
        }

        public void RemoveChildrenNodes()
        {
            // Recurses into every descendant before clearing this node's listeners and children,
            // so the whole subtree is unhooked.
            var childCount = m_childrenDotNodeList.Count;
            for (int i = 0; i < childCount; i++)
            {
                m_childrenDotNodeList[i].RemoveChildrenNodes();
            }
            
            RemoveListeners();
            m_childrenDotNodeList.Clear();
        }
        
        /// <summary>
        /// Compares the segment starting at tagStartIndex with the short name. For "a/b/c" at index
        /// 2, the next separator is at 3, so the segment length is 1 and it is compared against a
        /// short name of "b".
        /// </summary>
        private bool DoesMatchSelfTag(string fullPath, int tagStartIndex = 0)
        {
            if (m_shortName.Length > fullPath.Length)
                return false;
            
            var nextLayerIndex = fullPath.IndexOf(ReddotUtils.SPLIT_CHAR, tagStartIndex);
            var tagLength = nextLayerIndex < 0 ? fullPath.Length - tagStartIndex : nextLayerIndex - tagStartIndex;
            
            if (tagLength != m_shortName.Length)
                return false;

            return ReddotUtils.CompareSubString(m_shortName, fullPath, tagStartIndex, tagLength);
        }

        private void OnChildNodeActivated(ReddotNode.ActivatedEventData eventData)
        {
            var willBeActive = false;
            
            for (int i = 0; i < m_childrenDotNodeList.Count; i++)
            {
                if (m_childrenDotNodeList[i] != eventData.Node)
                {
                    willBeActive |= m_childrenDotNodeList[i].IsActivated;
                }
            }

            // willBeActive ends up as this node's state before the child changed: true if any
            // other child is active, the child was active before, or the own flag is on.
            willBeActive |= eventData.Previous || m_selfActive;
            var child = IsActivated;
            // Only a real flip of this node's combined state is reported upward, with that earlier
            // state passed as Previous.
            if (willBeActive != child)
            {
                var activationEventData = new ActivatedEventData(this, willBeActive);
                OnActivated?.Invoke(activationEventData);
            }

            // The previous count is rebuilt from the child's new state. If two children are active
            // now and the child just turned on, the earlier count was 1.
            var current = eventData.Current ? (ActivatedDotCount - 1) : (ActivatedDotCount + 1);
            var countEventData = new ActivatedCountEventData(this, current);
            OnActivatedCountChanged?.Invoke(countEventData);
        }
    }
}

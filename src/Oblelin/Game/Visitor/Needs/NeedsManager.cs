/*
 * Builds a per-NPC lookup of needs dialog configs from the object database and picks one config
 * for an NPC's current needs. Init fills a two-level map keyed by StoryNPC and then by NeedsEvent,
 * and Deinit empties it again. GetNeedsDialogs reduces a combined needs value to a single key
 * through a fixed priority list and then looks that key up. Until Init has run the map is empty,
 * so every lookup logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Story;
using UnityEngine;

namespace Oblelin.Game.Visitor.Needs
{
    [InitializableSingleton]
    public class NeedsManager : Singleton<NeedsManager>, IInitializable
    {
        public IEnumerable<Type> Dependencies => null;

        public Task Init()
        {
            var needsEventList = Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<NeedsDialogListConfig>();
            foreach (var needsEvent in needsEventList)
            {
                StoryNPC storyNPC = needsEvent.StoryNPC;
                NeedsEvent needs = needsEvent.NeedsEvent;
                // A fresh inner dictionary is built on every pass but is only kept when the NPC is
                // new; for a known NPC the entry goes into the existing inner map.
                var newNPCDataSet = new Dictionary<NeedsEvent, NeedsDialogListConfig>();
                newNPCDataSet.Add(needs, needsEvent);
                if (!m_needsDialogMap.ContainsKey(storyNPC))
                {
                    m_needsDialogMap.Add(storyNPC, newNPCDataSet);
                }
                else if (!m_needsDialogMap[storyNPC].ContainsKey(needs))
                {
                    m_needsDialogMap[storyNPC].Add(needs, needsEvent);
                }
                else
                {
                    // For a duplicate NPC and event pair the first config loaded stays in the map;
                    // each later one is logged and dropped.
                    Debug.LogError($"Narrative Setup issue! NeedsEvent: {needs} already added for StoryNPC: {storyNPC}");
                }
            }
            return Task.CompletedTask;
        }

        public Task Deinit()
        {
            m_needsDialogMap.Clear();
            return Task.CompletedTask;
        }

        public bool HasNeedsDialogsForNPC(StoryNPC storyNPC)
        {
            return m_needsDialogMap.ContainsKey(storyNPC);
        }

        public NeedsDialogListConfig GetNeedsDialogs(StoryNPC storyNPC, NeedsEvent needsEvent)
        {
            if (m_needsDialogMap.ContainsKey(storyNPC))
            {
                // find highest priority event
                NeedsEvent priorityNeedsEvent = GetHighestPriority(needsEvent);

                if (m_needsDialogMap[storyNPC].ContainsKey(priorityNeedsEvent))
                {
                    return m_needsDialogMap[storyNPC][priorityNeedsEvent];
                }
                else
                {
                    Debug.LogError($"No NeedsDialog Entry for NPC: {storyNPC} for Needs: {priorityNeedsEvent}");
                }
            }
            // Also reached when the NPC exists but has no entry for the chosen event, so that case
            // logs both errors before returning null.
            Debug.LogError($"No NeedsDialog Entry found for NPC: {storyNPC}");
            return null;

        }

        /// <summary>
        /// Returns the first entry of m_needsPriority whose bits are all set in needsEvent, since
        /// HasFlag needs every bit of its argument. Example: Hungry|Unemployed fails
        /// Homeless|Hungry and Homeless, matches Hungry, and returns Hungry. None, or a value
        /// sharing no bits with the list, returns None.
        /// </summary>
        private NeedsEvent GetHighestPriority(NeedsEvent needsEvent)
        {
            foreach (NeedsEvent prio in m_needsPriority)
            {
                if (needsEvent.HasFlag(prio))
                {
                    return prio;
                }
            }
            return NeedsEvent.None;
        }

        /// <summary>
        /// Order is the priority: the combined Homeless|Hungry entry must come before its parts, or
        /// Homeless would match first and the combined entry would never be chosen.
        /// </summary>
        private readonly NeedsEvent[] m_needsPriority = new[] { NeedsEvent.Homeless|NeedsEvent.Hungry, NeedsEvent.Homeless, NeedsEvent.Hungry, NeedsEvent.Unemployed };
        /// <summary>
        /// Outer key is the NPC, inner key is a single need or the one combined need, and each
        /// value is one dialog config.
        /// </summary>
        private readonly Dictionary<StoryNPC, Dictionary<NeedsEvent, NeedsDialogListConfig>> m_needsDialogMap = new Dictionary<StoryNPC, Dictionary<NeedsEvent, NeedsDialogListConfig>>();
    }
}

/*
 * Singleton asset that pairs story events with loading-screen key art and exposes the pairs as a
 * read-only list.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Story
{
    [Serializable]
    public struct StoryLoadingScreen
    {
        [SerializeField]
        private StoryEvent m_storyEvent;

        [SerializeField]
        private Sprite m_loadingScreenKeyArt;

        public StoryEvent StoryEvent => m_storyEvent;
        public Sprite LoadingScreenKeyArt => m_loadingScreenKeyArt;
    }

    [CreateAssetMenu(fileName = "StoryLoadingScreenConfig", menuName = "Oblelin/Config/Story/StoryLoadingScreenConfig")]
    public class StoryLoadingScreenConfig : SingletonScriptableObject<StoryLoadingScreenConfig>
    {
        /// <summary>
        /// A read-only view over the serialized list. No lookup or duplicate check happens here, so
        /// callers search it themselves.
        /// </summary>
        public IReadOnlyList<StoryLoadingScreen> StoryLoadingScreens => m_storyLoadingScreens;        

        [SerializeField]
        private List<StoryLoadingScreen> m_storyLoadingScreens = new List<StoryLoadingScreen>();
    }
}

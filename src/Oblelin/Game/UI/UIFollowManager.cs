/*
 * Singleton that spawns world-following UI under one canvas root. Small talk bubbles get a target
 * transform and text and are destroyed by a coroutine after a fixed delay, while tooltip and debug
 * status prefabs are instantiated there and returned to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class UIFollowManager : MonoSingleton<UIFollowManager>
    {
        [SerializeField]
        private Transform m_canvasRoot;
        [SerializeField]
        private UIAnchor m_smallTalk;

        private const float SMALL_TALK_LASTTIME = 3f;
        public void CreateSmallTalk(Transform visitor, string content, System.Action onDestory = null)
        {
            UIAnchor SmallTalkGO = Instantiate(m_smallTalk, m_canvasRoot);
            SmallTalkGO.Target = visitor;
            SmallTalkGO.GetComponent<SmallTalkUI>().Setup(content);
            // The coroutine runs on the manager, not the bubble, so deactivating the manager stops
            // the timed removal.
            StartCoroutine(DisableSmallTalk(SmallTalkGO.gameObject, onDestory));
        }

        private IEnumerator DisableSmallTalk(GameObject smallTalk, System.Action onDestory = null)
        {
            yield return new WaitForSeconds(SMALL_TALK_LASTTIME);
            // The callback runs before the bubble is destroyed.
            onDestory?.Invoke();
            Destroy(smallTalk);
        }

        public NPCHoverInfo CreateVisitorTooltip(NPCHoverInfo prefab, Transform target)
        {
            return Instantiate(prefab, m_canvasRoot);
        }

        public DebugCharacterStatusUI CreateDebugStatusUI(DebugCharacterStatusUI prefab, Transform target)
        {
            var DebugUIInstance = Instantiate(prefab, m_canvasRoot);
            DebugUIInstance.Target = target;
            return DebugUIInstance;
        }
    }
}

/*
 * Gives a visitor's GameObject a debug status panel. Init creates the panel through
 * UIFollowManager from the configured prefab at the pivot, binds it to the entity, and shows it
 * only when the debug-status game setting is on. ShowDebugStatusUI forces it visible, and
 * OnDestroy destroys it with its owner.
 */
using Unity.Entities;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.UI;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    public class DebugVisitorStatus : MonoBehaviour, IEntityRefHandler
    {
        [SerializeField]
        private Transform m_UIPivot;

        private DebugCharacterStatusUI m_debugStatusUI;

        private void OnDestroy()
        {
            // The panel exists only after Init, so this guard covers objects destroyed before Init
            // ran.
            if (m_debugStatusUI)
            {
                Destroy(m_debugStatusUI.gameObject);
            }
        }

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_debugStatusUI = MonoSingleton<UIFollowManager>.Instance.CreateDebugStatusUI(SingletonScriptableObject<VisitorGeneratorConfig>.Instance.DebugStatusUIPrefab, m_UIPivot);
            m_debugStatusUI.Setup(entity);
            m_debugStatusUI.gameObject.SetActive(Singleton<GameData>.Instance.IsShowDebugStatus);
        }

        public void ShowDebugStatusUI()
        {
            if (m_debugStatusUI)
            {
                m_debugStatusUI.gameObject.SetActive(true);
            }
        }
    }
}

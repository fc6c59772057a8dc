/*
 * Pushes one data object into the setup of each GameObject listed in m_targets, with instant setup
 * and tooltip setup always enabled.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class SetupDispatcher : MonoBehaviour
    {
        [SerializeField] private GameObject[] m_targets;
        [SerializeField] private TooltipElement[] m_tooltips;

        /// <summary>
        /// includeChildren, includeInactive and throwIfNone pass straight through to each target's
        /// ISetup.
        /// </summary>
        public void Setup<T>(T data, bool includeChildren = false, bool includeInactive = false, bool throwIfNone = true)
        {
            var count = m_targets.Length;
            for (var i = 0; i < count; ++i)
            {
                // The dispatcher's own GameObject is skipped even when it appears in m_targets.
                if (m_targets[i] != gameObject) {
                    m_targets[i].ISetup(data,
                        new SetupParameter 
                        {
                            IncludeChildren = includeChildren,
                            IncludeInactive = includeInactive,
                            Instant = true,
                            ThrowIfNone = throwIfNone,
                            SetupTooltip = true
                        });
                }
            }
        }
    }
}

/*
 * Pairs a serialized value with an optional container object; WithState shows or hides the
 * container when one is assigned and returns the value either way.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [Serializable]
    [Oblelin.Engine.General.BoxProperty]
    public struct Option<TFieldType>
    {
        [SerializeField]
        private GameObject m_container;
        [SerializeField]
        private TFieldType m_value;

        public TFieldType WithState(bool active)
        {
            if(m_container) m_container.SetActive(active);
            return m_value;
        }
    }
}

/*
 * Serializable name and ID pair; the ID starts as a new GUID string on creation.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [Serializable]
    public class MinimapObjectType
    {
        [SerializeField] private string m_name;
        [SerializeField] private string m_id = Guid.NewGuid().ToString();

        public string ID => m_id;
        public string Name => m_name;
    }
}

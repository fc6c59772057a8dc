/*
 * Serializable handle to an input action map, saved as a guid string. Id parses that string each
 * time it is read, and TryGet scans the action maps of InputManager.OblelinActions for a map with
 * the same id.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Input
{
    [Serializable]
    public struct OblelinActionMapReference
    {
        #region Public Properties & Fields
        /// <summary>
        /// A null or empty string gives Guid.Empty. A non-empty string that is not a valid guid
        /// makes Guid.Parse throw a FormatException.
        /// </summary>
        public Guid Id => !string.IsNullOrEmpty(m_id) ? Guid.Parse(m_id) : Guid.Empty;
        #endregion
        #region Private Properties & Fields

        [SerializeField,UsedImplicitly]
        private string m_id;

        public OblelinActionMapReference(string id)
        {
            m_id = id;
        }
        #endregion
        #region Public Methods
        #endregion

        /// <summary>
        /// Linear search by id over the action maps in the Oblelin actions asset. actionMap is null
        /// when nothing matches.
        /// </summary>
        public bool TryGet(out InputActionMap actionMap)
        {
            // Id is read once before the loop, so the string is parsed once rather than once per
            // map.
            Guid id = Id;
            
            foreach (InputActionMap map in InputManager.OblelinActions.asset.actionMaps)
            {
                if (map.id != id)
                {
                    continue;
                }

                actionMap = map;
                return true;
            }

            actionMap = null;
            return false;
        }
    }
}

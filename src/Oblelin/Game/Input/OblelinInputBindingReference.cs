/*
 * Serializable reference to an input binding by guid. Unity saves the guid as the m_id string, and
 * the serialization callbacks copy it between m_id and the Id property. TryGet resolves the guid
 * through InputManager.Instance.TryGetBinding.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Input
{
    [Serializable]
    public struct OblelinInputBindingReference : ISerializationCallbackReceiver
    {
        #region Public Properties & Fields
        public Guid Id { get; private set; }
        #endregion
        #region Private Properties & Fields

        [SerializeField,UsedImplicitly]
        private string m_id;
        #endregion

        #region Public Methods        
        public OblelinInputBindingReference(Guid id)
        {
            m_id = id.ToString();
            Id = id;
        }

        /// <summary>
        /// Tries to find a corresponding <see cref="OblelinInputBinding"/> from the <see cref="Id"/> we have.
        /// </summary>
        public bool TryGet(out OblelinInputBinding inputBinding)
        {
            inputBinding = default;

            // With no InputManager instance there is nothing to search, so inputBinding stays
            // default and the method returns false.
            if (InputManager.Instance == null)
            {
                return false;
            }
            
            return InputManager.Instance.TryGetBinding(Id, out inputBinding);
        }

        public void OnBeforeSerialize()
        {
            // When Id is empty, m_id is left unchanged. A stored string that failed to parse is
            // therefore kept as it is and not replaced with an empty guid.
            if (Id != Guid.Empty)
            {
                m_id = Id.ToString();
            }
        }

        public void OnAfterDeserialize()
        {
            // Null, empty and malformed strings all end up as Guid.Empty. A well-formed string
            // restores the guid that was saved.
            if (Guid.TryParse(m_id, out Guid id))
            {
                Id = id;
            }
            else
            {
                Id = Guid.Empty;
            }
        }
        #endregion

        #region Private Methods
        #endregion
    }
}

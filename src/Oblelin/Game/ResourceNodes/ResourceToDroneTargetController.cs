/*
 * Moves a target transform that is assigned in the inspector to a given world position.
 * m_targetTransform must be assigned, or SetTargetPosition fails.
 */
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceToDroneTargetController : MonoBehaviour
    {
        #region Public Properties & Fields
        #endregion
        #region Private Properties & Fields

        [SerializeField]
        private Transform m_targetTransform;
        #endregion

        #region Public Methods

        public void SetTargetPosition(Vector3 position) => m_targetTransform.position = position;
        
        #endregion
    }
}

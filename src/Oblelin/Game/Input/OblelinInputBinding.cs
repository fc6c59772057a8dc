/*
 * Points at a single binding through an action and an index into that action's bindings list, with
 * accessors that read the binding's id, display string and paths.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Input
{
    public struct OblelinInputBinding
    {
        #region Public Properties & Fields
        public InputActionMap ActionMap;
        public InputAction Action;
        public InputBinding Binding => Action.bindings[Index];
        public int Index;
        /// <summary>
        /// Guid, ToString and OverridePath fall back to Guid.Empty or "NoBinding" when Action is
        /// null. Binding and EffectivePath index Action.bindings directly, so they need a non-null
        /// Action and an Index within range.
        /// </summary>
        public Guid Guid => Action == null ? Guid.Empty : Action.bindings[Index].id;
        #endregion
        #region Private Properties & Fields
        #endregion

        #region Public Methods
        
        public override string ToString()
        {
            return Action == null ? "NoBinding" : Action.GetBindingDisplayString(Index);
        }

        public string OverridePath => Action == null ? "NoBinding" : Action.bindings[Index].overridePath;
     
        public string EffectivePath => Action.bindings[Index].effectivePath;
        #endregion

        #region Private Methods
        #endregion
        
    }
}

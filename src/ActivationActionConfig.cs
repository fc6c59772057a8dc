/*
 * Asset action that turns every referenced target object on for Activate, or off for any other
 * action type. It can also record each state in the activation state manager.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.SaveLoad;
using UnityEngine;

[CreateAssetMenu(fileName = "ActivationActionConfig", menuName = "Oblelin/Config/Actions/ActivationActionConfig")]
public class ActivationActionConfig : ActionConfig
{
    [SerializeField, Reference(null)] List<UniqueId> m_targets = new List<UniqueId>();
    [SerializeField] bool m_saveState = true;
    [SerializeField] ActivationActionType m_activationActionType;
    
    public override void ExecuteAction()
    {
        SetGameObjectState(m_activationActionType == ActivationActionType.Activate);
    }

    void SetGameObjectState(bool activate)
    {
        foreach (var targetId in m_targets)
        {
            // The state is recorded before the lookup, so it is saved even when the target object
            // cannot be found right now.
            if (m_saveState)
            {
                ActivationActionStateManager.Instance.Set(targetId, activate);
            }

            if (targetId.TryGetGameObject(out var targetObject))
            {
                targetObject.SetActive(activate);
            }
        }
    }
}

/*
 * Runs lists of actions in order, calling ExecuteAction on each config or component. A null entry
 * is logged as an error and skipped rather than stopping the loop, so one empty slot does not
 * block the remaining actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ActionSystem
{
    public static void ExecuteActionConfigs(string executorName, List<ActionConfig> actionConfigs)
    {
        foreach (var action in actionConfigs)
        {
            if (action != null)
            {
                action.ExecuteAction();
            }
            else
            {
                // The executor name and active scene name in the message let a designer find the
                // empty list slot.
                Debug.LogError($"Null ActionConfig on: {executorName} in Scene: {SceneManager.GetActiveScene().name}");
            }
        }
    }

    public static void ExecuteActionLogics(GameObject executor, List<ActionLogic> actionLogics)
    {
        foreach (var actionLogic in actionLogics)
        {
            ExecuteActionLogic(executor, actionLogic);
        }
    }
    
    public static void ExecuteActionLogic(GameObject executor, ActionLogic actionLogic)
    {
        if (actionLogic != null)
        {
            actionLogic.ExecuteAction();
        }
        else
        {
            Debug.LogError($"Null ActionLogic on GameObject: {executor.name} in Scene: {SceneManager.GetActiveScene().name}");
        }
    }
}

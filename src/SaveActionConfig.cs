/*
 * Config action that starts a save through the SaveManager singleton without waiting for it to
 * finish. It hands the returned result to UnityDebugCatch for Exception-type failures.
 */
using System;
using Oblelin.Engine;
using Oblelin.Game.SaveLoad;
using UnityEngine;
using Oblelin.Engine;

[CreateAssetMenu(fileName = "SaveActionConfig", menuName = "Oblelin/Config/Actions/SaveActionConfig")]
public class SaveActionConfig : ActionConfig
{
    public override void ExecuteAction()
    {
        Singleton<SaveManager>.Instance.Save().UnityDebugCatch<Exception>();
    }
}

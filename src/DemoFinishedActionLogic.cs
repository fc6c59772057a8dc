/*
 * Action logic component whose execution performs no work when triggered.
 */
using UnityEngine;

public class DemoFinishedActionLogic : ActionLogic
{
    #region Public Methods

    public override void ExecuteAction()
    {
    }

    #endregion
}

using System.Collections.Generic;
using Oblelin.Game.UI;
using Oblelin.Engine.UI;
using Oblelin.Engine;
using UnityEngine;

/// <summary>
/// Tiny script that allows instant implementation of a certain tutorial pop up.
/// </summary>
public class DebugTutorialLogic : MonoSingleton<DebugTutorialLogic>
{
    //Properties
    [SerializeField] List<TutorialPageData> m_debugTutorialDatas;

    /// <summary>
    /// Opens the tutorial screen with the pages set in the inspector, for testing a tutorial
    /// without its normal trigger.
    /// </summary>
    public void DebugShowTutorial()
    {
        UIManager.Instance.Push<TutorialScreenUI>(false, screen =>
        {
            screen.Setup(m_debugTutorialDatas);
        });
    }
}

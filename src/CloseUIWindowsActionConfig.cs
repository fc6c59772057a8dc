/*
 * Asset-menu action that, when executed, asks the modal window container to remove every window
 * from its current container.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(CloseUIWindowsActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(CloseUIWindowsActionConfig))]
public class CloseUIWindowsActionConfig : ActionConfig
{
    public override void ExecuteAction()
    {
        ModalWindowContainer.RemoveAllWindowFromCurrentContainer();
    }
}

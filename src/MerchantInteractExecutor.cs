/*
 * Opens the merchant shop window when an interaction starts and hands InvokeOnFinished to the
 * modal container as the finish callback. The shop helper is built from the entity of the
 * serialized player character logic, not from a building entity.
 */
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player.Base;
using Oblelin.Engine.UI;
using UnityEngine;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using General.DataStructures;
using Oblelin.Game.Visitor;
using Oblelin.Game.UI.Visitor;
using Game.General.Scripts.Player;

public class MerchantInteractExecutor : BaseInteractionExecutor
{
    [SerializeField] private PlayerCharacterLogic m_logic;

    public override InteractionType InteractionType => InteractionType.Visitor;

    public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
    {
        ModalWindowContainer.AddWindowToCurrentContainer<MerchantShopWindowUI>(SetupWindow, InvokeOnFinished);
    }
    
    private void SetupWindow(MerchantShopWindowUI merchantShopWindow)
    {
        // A new helper is created each time the window is set up, reading CharacterEntity at that
        // moment.
        MartketMerchantHelper merchantHelper = new MartketMerchantHelper(m_logic.CharacterEntity);
        merchantShopWindow.Setup(merchantHelper);
    }
}

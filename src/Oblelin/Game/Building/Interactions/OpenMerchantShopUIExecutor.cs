/*
 * Opens the merchant shop window for a building console interaction, passing InvokeOnFinished as
 * the finish callback. Unlike the player-driven merchant executor, it builds the shop helper from
 * the building's ParentEntity.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI.Visitor;
using Oblelin.Game.Visitor;
using Game.General.Scripts.Player.Base;
using General.DataStructures;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenMerchantShopUIExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<MerchantShopWindowUI>(SetupWindow, InvokeOnFinished);
        }
        
        private void SetupWindow(MerchantShopWindowUI merchantShopWindow)
        {
            MartketMerchantHelper merchantHelper = new MartketMerchantHelper(ParentEntity);
            merchantShopWindow.Setup(merchantHelper);
        }
    }
}

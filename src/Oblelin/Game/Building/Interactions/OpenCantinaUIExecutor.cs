/*
 * Opens the cantina window and feeds it a production data provider taken from the building's child
 * entity groups. SetupWindow walks ParentEntity's ChildEntityGroup buffer and stops at the first
 * group holding a ProductionListComponent.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.UI;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Unity.Entities;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenCantinaUIExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<CantinaMainUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(CantinaMainUI cantinaMainUI)
        {
            ProductionDataProvider productionDataProvider = null;
            var buffers = ECS.GetDynamicBuffer<ChildEntityGroup>(ParentEntity);
            for (int i = 0; i < buffers.Length; i++)
            {
                var group = buffers[i];
                // Only the first matching group is used; later groups with production lists are
                // ignored.
                if (ECS.HasObject<ProductionListComponent>(group))
                {
                    productionDataProvider = new ProductionDataProvider(ParentEntity, group);
                    break;
                }
            }
    
            // With no matching group, Setup is never called on the window.
            if (productionDataProvider != null)
            {
                cantinaMainUI.Setup(productionDataProvider);
            }
        }
    }
}

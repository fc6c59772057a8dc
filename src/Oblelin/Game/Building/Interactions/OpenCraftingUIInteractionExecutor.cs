/*
 * Building console interaction that opens the crafting window and sets it up with a production
 * data provider built from the first child entity of the building that has a production list;
 * InvokeOnFinished goes to the container as the second callback.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI.Production;

namespace Oblelin.Game.Building.Interactions
{
    public class OpenCraftingUIInteractionExecutor : BuildingConsoleInteractionExecutor
    {
        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            ModalWindowContainer.AddWindowToCurrentContainer<CraftingUI>(SetupWindow, InvokeOnFinished);
        }

        private void SetupWindow(CraftingUI craftingUI)
        {
            // Cantina consoles log an error and leave the window without a provider.
            if(BuildingConsoleType == BuildingConsoleType.Cantina)
            {
                UnityEngine.Debug.LogError("");
                return;
            }
            
            Production.ProductionDataProvider provider = null;
            
            //GetProduction entity
            Unity.Entities.DynamicBuffer<Oblelin.Engine.GeneralECS.Common.ChildEntityGroup> childEntityGroup = Oblelin.Engine.GeneralECS.Common.ECS.GetDynamicBuffer<Oblelin.Engine.GeneralECS.Common.ChildEntityGroup>(ParentEntity);
            // Scans children in buffer order and stops at the first one with a production list; a
            // child carrying the auto-start component is only warned about and skipped, even if it
            // also has a list.
            for (int i = 0; i < childEntityGroup.Length; i++)
            {
                Oblelin.Engine.GeneralECS.Common.ChildEntityGroup child = childEntityGroup[i];
                if (Oblelin.Engine.GeneralECS.Common.ECS.Has<Production.AutoStartProductionComponent>(child))
                {
                    UnityEngine.Debug.LogWarning($"building {ParentEntity} has auto module which should not exist for UE Test");
                }
                else if (Oblelin.Engine.GeneralECS.Common.ECS.HasObject<Production.ProductionListComponent>(child))
                {
                    provider = new Game.Production.ProductionDataProvider(ParentEntity,child);
                    break;
                }
            }
            // With no matching child, Setup is never called on the window.
            if (provider != null)
            {
                craftingUI.Setup(provider);
            } 
        }
    }
}

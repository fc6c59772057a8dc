/*
 * Resource node highlight that, on selection, also swaps the outline pass material to the active
 * or inactive one, depending on whether the interactable can currently execute.
 */
using Oblelin.Engine;
using Game.General.Scripts.New_Interactions;

namespace Oblelin.Game.Interactions
{
    public class ResourceNodeHighlightInteractionView : HighlightInteractionView
    {
        public override void OnSelected(InteractionViewState prevState)
        {
            base.OnSelected(prevState);
            
            // Checked again here because the base method's guard only skips the layer change.
            if(!InteractableObject.IsInited)
            {
                return;
            }
            
            bool executable = InteractableObject.CanExecute;
            ChangeOutlineColor(executable);
        }

        private void ChangeOutlineColor(bool canExecute)
        {
            var newMat = canExecute
                ? SingletonScriptableObject<HighlightInteractionConfig>.Instance.ResourceNodeActiveOutlineMaterial
                : SingletonScriptableObject<HighlightInteractionConfig>.Instance.ResourceNodeInactiveOutlineMaterial;
            // Sets the material on one shared pass, so the most recently selected resource node
            // decides the outline color everywhere.
            MonoSingleton<LayeredOutlineProvider>.Instance.ResourceFullScreenCustomPass.fullscreenPassMaterial = newMat;
        }
    }
}

/*
 * Shows one research entry and lets the player start it by completing a hold, or resume a started
 * one through OnClicked. Refresh gates the hold button on the entry's state and on the money and
 * item requirements. It also gives the tooltip the research data and the hold button as a float
 * provider. Click and hold listeners are attached only while the component is enabled.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.UI;
    using Oblelin.Game.Research;
    using System.Threading;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResearchManipulatorUI : ViewUI<ResearchViewData>
    {
        [SerializeField] private OblelinButton m_button;
        [SerializeField] private OblelinHoldButton m_holdButton;
        [SerializeField] private TooltipElement m_tooltipElement;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_button.OnClick.AddListener(OnClicked);
            m_holdButton.OnActivated.AddListener(OnHoldButton);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_button.OnClick.RemoveListener(OnClicked);
            m_holdButton.OnActivated.RemoveListener(OnHoldButton);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_button.enabled = false;
            // Hold is enabled only when the entry is interactable and Unlocked, not yet Started,
            // and both the lab money check and the required item check pass; any failure disables
            // it.
            m_holdButton.enabled = Data.Interactable && Data.State.HasFlag(ResearchState.Unlocked)
                             && !Data.State.HasFlag(ResearchState.Started)
                             && 
                             ResearchHelper.CheckRequiredMoney(Data.Config, Data.ScienceLab) && ResearchHelper.CheckRequiredItems(Data.Config);

            // The binder gets the tooltip object and sets up its children with this entry's data
            // and with the hold button as IFloatProvider.
            m_tooltipElement.SetBinder(go => {
                go.ISetupChildren(Data);
                go.ISetup<IFloatProvider>(m_holdButton);
            });
        }

        protected void OnClicked()
        {
            // Resuming applies only to research that is Started but neither Queued nor Done; any
            // other state does nothing.
            if (Data.State.HasFlag(ResearchState.Started) && !Data.State.HasFlag(ResearchState.Queued) && !Data.State.HasFlag(ResearchState.Done))
            {
                ResearchHelper.ResumeResearch(Data.ScienceLab, Data.Config);
            }
        }

        public void OnHoldButton()
        {
            // The state and CanStartResearch are checked again when the hold activates, not only
            // in Refresh; a refusal logs an error saying whether it was already started.
            if (!Data.State.HasFlag(ResearchState.Started) && ResearchHelper.CanStartResearch(Data.ScienceLab, Data.Config)) {
                ResearchHelper.StartResearch(Data.ScienceLab, Data.Config);
            }
            else {
                Debug.LogError($"Could not start research {Data.Config} (Started: {Data.State.HasFlag(ResearchState.Started)})");
            }
        }
    }
}

/*
 * Shows a job's preferred proficiencies in a fixed set of proficiency views, one per entry in
 * config order, and hides any slots left over.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class JobRequiredProficienciesView : JobSlotView
    {
        [UnityEngine.SerializeField] ViewUI<ProficiencyType>[] m_requiredProficiencies = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            for (int i = 0; i < m_requiredProficiencies.Length; i++)
            {
                // Slot i always shows entry i, and entries past the last slot are dropped.
                if (i < Data.Config.PreferredProficiencies.Count)
                {
                    var currentProficiencyBundle = Data.Config.PreferredProficiencies[i];
                    m_requiredProficiencies[i].gameObject.SetActive(true);
                    m_requiredProficiencies[i].Setup(currentProficiencyBundle, process, instant, cancellationToken);
                }
                else
                {
                    m_requiredProficiencies[i].gameObject.SetActive(false);
                }
            }
        }
    }
}

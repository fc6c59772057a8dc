/*
 * Writes the job title from a job slot's config into a text target.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class JobTitleView : JobSlotView
    {
        [UnityEngine.SerializeField] TextTarget m_jobTitle = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_jobTitle.Set(Data.Config.JobTitle);
        }
    }
}

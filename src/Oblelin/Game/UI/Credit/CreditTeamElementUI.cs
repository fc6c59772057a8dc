/*
 * Renders a CreditTeamElement. Refresh sets the team name, clears the job list view and adds one
 * CreditJobElementUI per job in order, passing each its element through Setup, so job views nest
 * inside the team view.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using I2.Loc;
namespace Oblelin.Game.UI.Credit
{
    public class CreditTeamElementUI : ViewUI<CreditTeamElement>
    {
        [SerializeField]
        TextTarget m_teamNameText;
        [SerializeField]
        CreditJobElementUI m_jobElementPrefab;
        [SerializeField]
        ListView m_jobElementListView;
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_teamNameText.Set(Data.TeamName);
            m_jobElementListView.Clear();
            var list = Data.JobElementList;
            int length = list.Count;

            for(int i =0;i<length;++i)
            {
                m_jobElementListView.Add(m_jobElementPrefab).Setup(list[i]);
            }
        }
    }
}

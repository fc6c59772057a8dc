/*
 * Renders one CreditJobElement. Refresh sets the localized title, clears the name list view, then
 * adds one text instance from m_namePrefab for each name in list order, so each refresh replaces
 * the entries instead of appending to them.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using TMPro;

namespace Oblelin.Game.UI.Credit
{
    public class CreditJobElementUI : ViewUI<CreditJobElement>
    {
        [SerializeField]
        TextTarget m_jobTitle;

        [SerializeField]
        ListView m_nameListView;

        [SerializeField]
        TMP_Text m_namePrefab;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_jobTitle.Set(Data.JobTitle);

            m_nameListView.Clear();
            var nameSpan = Data.NameList;
            var nameLength = nameSpan.Count;

            for (int i = 0; i < nameLength; ++i)
            {
                var nameText = m_nameListView.Add(m_namePrefab);
                nameText.text = nameSpan[i];
            }
        }
    }
}

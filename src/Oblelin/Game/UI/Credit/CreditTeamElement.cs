/*
 * Serializable credit team made of a localized team name and its job entries, exposed read-only.
 * The constructor keeps the passed list itself, so later changes to that list show through
 * JobElementList.
 */
using UnityEngine;
using I2.Loc;

using System.Collections.Generic;
namespace Oblelin.Game.UI.Credit
{
    [System.Serializable]
    public class CreditTeamElement
    {
        [SerializeField]
        private LocalizedString m_teamName;
        [SerializeField]
        private List<CreditJobElement> m_jobElementList;

        public LocalizedString TeamName => this.m_teamName;
        public IReadOnlyList<CreditJobElement> JobElementList => this.m_jobElementList;

        public CreditTeamElement(LocalizedString teamName, List<CreditJobElement> jobList)
        {
            m_teamName = teamName;
            m_jobElementList = jobList;
        }
    }

}

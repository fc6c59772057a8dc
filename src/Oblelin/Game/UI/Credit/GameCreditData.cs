/*
 * Asset created from the editor's asset menu that holds the whole credits roll as an ordered list
 * of teams, read through a read-only view.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
namespace Oblelin.Game.UI.Credit
{

    [CreateAssetMenu(menuName = "Oblelin/GameCreditData", order = 100)]
    public class GameCreditData : ScriptableObject
    {
        [SerializeField]
        private List<CreditTeamElement> m_teamList = new List<CreditTeamElement>();

        public IReadOnlyList<CreditTeamElement> TeamList => this.m_teamList;
    }

}

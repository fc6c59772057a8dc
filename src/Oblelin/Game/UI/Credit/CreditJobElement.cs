/*
 * Serializable data for one credit role, made of a localized job title and a plain, unlocalized
 * list of names; the constructor keeps the given list reference as it is.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
namespace Oblelin.Game.UI.Credit
{
    [System.Serializable]
    public class CreditJobElement
    {
        [SerializeField]
        public LocalizedString JobTitle;

        [SerializeField]
        public List<string> NameList;

        public CreditJobElement(LocalizedString jobTitle, List<string> list)
        {
            JobTitle = jobTitle;
            NameList = list;
        }
    }
}

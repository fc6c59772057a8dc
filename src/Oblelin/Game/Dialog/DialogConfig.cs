/*
 * Database asset holding an editor-authored dialog entry list; GetDialogs returns that same list,
 * not a copy, so changes reach the asset.
 */
#nullable enable

using System.Collections.Generic;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [CreateAssetMenu(fileName = "DialogConfig", menuName = "Oblelin/Config/Dialog")]
    public class DialogConfig : DatabaseObject
    {
        [SerializeField] private List<DialogEntry> m_dialogs = null!;

        public List<DialogEntry> GetDialogs()
        {
            return m_dialogs;
        }
    }
}

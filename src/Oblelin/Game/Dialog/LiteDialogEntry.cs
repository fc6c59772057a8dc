/*
 * Same field layout as the communicator entry, except the content is a LocalizedString instead of
 * a DialogEntry; the entry type is text-only (0) or voice (1).
 */
using System;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [Serializable]
    public struct LiteDialogEntry
    {
        public LocalizedString DialogContent;
        public LiteDialogEntryType EntryContentType;

        public bool AutoCalculateDuration;
        public float EntryDuration;
        public string DialogSoundEvent;
        [HideInInspector] public bool NeedValidate;
    }

    [Serializable]
    public enum LiteDialogEntryType
    {
        TextOnly = 0,
        Voice = 1,
    }
}

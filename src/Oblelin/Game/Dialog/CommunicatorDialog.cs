/*
 * Inspector-serializable communicator dialog entry: content, text-only or voiced type, duration
 * settings, a sound event name, and a validation flag hidden from the inspector.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [Serializable]
    public struct CommunicatorDialogEntry
    {
        public DialogEntry DialogContent;
        public CommunicatorEntryType EntryContentType;

        public bool AutoCalculateDuration;
        public float EntryDuration;
        public string DialogSoundEvent;
        [HideInInspector] public bool NeedValidate;
    }

    [Serializable]
    public enum CommunicatorEntryType
    {
        TextOnly = 0,
        Voice = 1,
    }


}

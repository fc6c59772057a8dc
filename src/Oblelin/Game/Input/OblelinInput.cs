/*
 * Pairs a localized display name with an input binding reference for inspector editing.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Oblelin.Game.Input
{
    [Serializable]
    public struct OblelinInput
    {
        public I2.Loc.LocalizedString Name;
        public OblelinInputBindingReference Reference;

    }
}

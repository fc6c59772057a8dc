/*
 * Serializable livestream chat message: a time value with localized nickname and message text.
 */
using System;
using Oblelin.Engine;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.LiveStream
{
    [Serializable]
    internal struct MessageData
    {
        public float Time;

        public LocalizedString Nickname;

        public LocalizedString Message;
    }
}

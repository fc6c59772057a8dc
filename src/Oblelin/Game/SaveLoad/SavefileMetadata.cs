/*
 * Summary stored with a save file for listing: creation time, playtime, slot, version, day, money,
 * score, player name, promotion and level.
 */
using System;
using Unity.Properties;
using UnityEngine.Serialization;

namespace Oblelin.Game.SaveLoad
{
    [GeneratePropertyBag]
    public struct SavefileMetaData
    {
        public DateTime Created;
        /// <summary>
        /// Unit: second
        /// </summary>
        public float PlaytimeDurationSec;
        /// <summary>
        /// FormerlySerializedAs lets data saved under IsAutoSave load into this field.
        /// </summary>
        [FormerlySerializedAs("IsAutoSave")] public bool IsBeforeNextDay;
        public int SaveSlotIndex;
        public int Version;

        public int DayCount;
        public ulong Money;

        public int BaseScore;

        public string PlayerName;
        public Oblelin.Engine.Database.ConfigId CurrentPromotion;
        public int Level;
    }
}

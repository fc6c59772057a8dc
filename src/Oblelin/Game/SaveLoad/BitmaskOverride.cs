/*
 * Lets the save system store three bit mask types as one integer each. Register runs when the
 * runtime loads and adds one instance to SavefileJsonSerialization.Overrides. The per-type Read
 * and Write overloads then forward to shared generic helpers, which read or write the mask under
 * the key "value".
 */
using UnityEngine;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Oblelin.Game.SaveLoad
{
    public class BitmaskOverride : 
        ISaveOverride<BitMask>,
        ISaveOverride<TargetBitMask>,
        ISaveOverride<PlayerActionBitMask>
    {
        /// <summary>
        /// Unity calls this static method on load without needing any scene object, so the override
        /// is registered once per run.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Register()
        {
            SavefileJsonSerialization.Overrides.Add(new BitmaskOverride());
        }
        /// <summary>
        /// Reads into the existing object. The ref is never reassigned; only its Value is
        /// overwritten with the stored int.
        /// </summary>
        void ReadImpl<TBitMask>(IDataReader reader, ref TBitMask value) where TBitMask : BitMask
        {
            int mask = 0;
            reader.Read(ref mask, "value");
            value.Value = mask;
        }
        /// <summary>
        /// Only the integer Value is kept, so a mask round-trips as exactly its bit pattern and
        /// nothing else.
        /// </summary>
        void WriteImpl<TBitMask>(IDataWriter writer, TBitMask value) where TBitMask : BitMask
        {
            int val = value.Value;
            writer.Write(val, "value");
        }
        public void Read(IDataReader reader, ref BitMask value)
        {
            ReadImpl(reader, ref value);
        }
        public void Read(IDataReader reader, ref TargetBitMask value)
        {
            ReadImpl(reader, ref value);
        }
        public void Read(IDataReader reader, ref PlayerActionBitMask value)
        {
            ReadImpl(reader, ref value);
        }
        public void Write(IDataWriter writer, BitMask value)
        {
            WriteImpl(writer, value);
        }
        public void Write(IDataWriter writer, TargetBitMask value)
        {
            WriteImpl(writer, value);
        }
        public void Write(IDataWriter writer, PlayerActionBitMask value)
        {
            WriteImpl(writer, value);
        }
    }
}

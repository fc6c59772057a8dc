/*
 * Generates and compares per-instance item ids made of a tick count and a sequence number.
 * CreateID stores the current UTC ticks since a fixed epoch as Main. Under a shared lock, ids
 * created at the same tick value are numbered from 0 in Sub. Equality, hashing and the operators
 * all compare both parts.
 */
using System;

namespace Oblelin.Game.Item
{
    [System.Serializable]
    public struct ItemInstanceID
    {
        [UnityEngine.SerializeField]
        public long Main;
        [UnityEngine.SerializeField]
        public int Sub;

        static readonly object s_lockObj = new object();
        static long s_currentSec;
        static int s_currentSub;

        ItemInstanceID(long sec, int sub)
        {
            Main = sec;
            Sub = sub;
        }

        public static readonly ItemInstanceID EmptyID = new ItemInstanceID(0, 0);

        public static ItemInstanceID CreateID()
        {
            var id = EmptyID;
            lock (s_lockObj)
            {
                var start = new DateTime(2001, 1, 1).Ticks;
                var ticks = DateTime.UtcNow.Ticks - start;
                // Two calls that read the same tick value T get (T, 0) and (T, 1). The first call
                // at a new value T2 resets Sub and gets (T2, 0).
                if (s_currentSec != ticks)
                {
                    s_currentSec = ticks;
                    s_currentSub = 0;
                }
                id = new ItemInstanceID(ticks, s_currentSub++);
            }
            return id;
        }

        public override string ToString()
        {
            return $"ItemInstanceId[{Main}_{Sub}]";
        }

        public override bool Equals(object obj)
        {
            if (obj is ItemInstanceID)
            {
                var other = (ItemInstanceID)obj;
                return other == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing.
            unchecked
            {
                int hc = 13;
                hc = hc * 7 + Main.GetHashCode();
                hc = hc * 7 + Sub.GetHashCode();
                return hc;
            }
        }

        public static bool operator ==(ItemInstanceID self, ItemInstanceID other)
        {
            return self.Main == other.Main && self.Sub == other.Sub;
        }

        public static bool operator !=(ItemInstanceID self, ItemInstanceID other)
        {
            return !(self.Main == other.Main && self.Sub == other.Sub);
        }
    }
}

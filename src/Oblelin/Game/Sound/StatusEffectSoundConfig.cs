/*
 * Holds Wwise start, stop and attach events per StatusEffectType and exposes them as a dictionary
 * keyed by type, rebuilt after Unity deserializes the asset. A newly constructed asset is
 * pre-filled with one entry per enum value. Two private boolean checks test that an entry names at
 * most one flag and that no flag is repeated across entries.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Oblelin.Game.Sound
{
    [Serializable]
    public struct StatusEffectSound
    {
        [SerializeField]
        public StatusEffectType Type;

        [SerializeField]
        public AK.Wwise.Event StartEvent;

        [SerializeField]
        public AK.Wwise.Event StopEvent;

        [SerializeField]
        public AK.Wwise.Event AttachEvent;

        /// <summary>
        /// Counts set bits: n &amp; (n - 1) clears the lowest set bit on each pass. For example,
        /// 0b0110 becomes 0b0100 and then 0, giving a count of 2.
        /// </summary>
        private static int GetNumPopulationCount(StatusEffectType n)
        {
            int count = 0;

            while (n != 0)
            {
                n = n & (n - 1);
                count++;
            }

            return count;
        }

        private bool OnTypeChanged()
        {
            // True only for an empty value or a single flag.
            return GetNumPopulationCount(Type) <= 1;
        }
    }

    [CreateAssetMenu(menuName = "Sound/StatusEffectSoundConfig")]
    public class StatusEffectSoundConfig : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField]
        private StatusEffectSound[] m_soundList;

        private Dictionary<StatusEffectType, StatusEffectSound> m_soundDict;
        public IReadOnlyDictionary<StatusEffectType, StatusEffectSound> SoundDict => m_soundDict;

        public StatusEffectSoundConfig()
        {
            // GetValues returns every declared member, so each one, including NONE, gets its own
            // entry.
            Array allTypes = Enum.GetValues(typeof(StatusEffectType));

            StatusEffectSound[] s = new StatusEffectSound[allTypes.Length];

            int i = 0;

            foreach (StatusEffectType type in allTypes)
            {
                s[i] = new StatusEffectSound()
                {
                    Type = type
                };

                ++i;
            }

            m_soundList = s;
        }

        /// <summary>
        /// Accumulates the flags seen so far. HasFlag checks every bit of the element's type, so
        /// the method returns false only when all of an element's bits were already seen; a partial
        /// overlap passes.
        /// </summary>
        private bool OnElementChanged()
        {
            StatusEffectType handledTypes = StatusEffectType.NONE;

            foreach (StatusEffectSound element in m_soundList)
            {
                if (handledTypes.HasFlag(element.Type))
                {
                    return false;
                }

                handledTypes |= element.Type;
            }

            return true;
        }

        public void OnBeforeSerialize() { }

        public void OnAfterDeserialize()
        {
            m_soundDict = new Dictionary<StatusEffectType, StatusEffectSound>();

            // Add throws if two entries share the same Type.
            foreach (StatusEffectSound sound in m_soundList)
            {
                m_soundDict.Add(sound.Type, sound);
            }
        }
    }
}

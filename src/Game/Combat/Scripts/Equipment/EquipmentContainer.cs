/*
 * Stores equipment configs of one type T and mirrors each insertion and removal into an
 * IEquipmentLogic<T> at the same index, so the list and the logic stay aligned by position.
 * Callers use the base-typed indexer and list-like members. Every mutating member changes
 * EquipmentConfigs first and EquipmentLogic second. Both properties are plain settable values and
 * must be assigned before any member is called.
 */
using System;
using System.Collections.Generic;

namespace Game.Combat.Scripts.Equipment
{
    using Base;
    
    public class EquipmentContainer<T> : BaseEquipmentContainer where T : BaseEquipmentConfig
    {
        public IEquipmentLogic<T> EquipmentLogic { get; set; }
        
        public List<T> EquipmentConfigs { get; set; }


        public override int Count => EquipmentConfigs.Count;

        public override BaseEquipmentConfig this[int index]
        {
            get => EquipmentConfigs[index];
        }

        /// <summary>
        /// Done as a removal followed by an insertion, so the logic sees RemoveAt and then Add at
        /// the same index.
        /// </summary>
        public override void Replace(int index, BaseEquipmentConfig baseConfig)
        {
            RemoveAt(index);
            Insert(index, baseConfig);
        }

        public override void Insert(int index, BaseEquipmentConfig baseConfig)
        {
            var config = baseConfig as T;

            EquipmentConfigs.Insert(index, config);
            EquipmentLogic.Add(index, config);
        }

        public override void Remove(BaseEquipmentConfig baseConfig)
        {
            var config = baseConfig as T;

            // IndexOf returns -1 for a config that is not in the list, and List.RemoveAt(-1)
            // throws ArgumentOutOfRangeException.
            var index = EquipmentConfigs.IndexOf(config);

            RemoveAt(index);
        }

        public override void RemoveAt(int index)
        {
            EquipmentConfigs.RemoveAt(index);
            EquipmentLogic.RemoveAt(index);
        }

        public override int IndexOf(BaseEquipmentConfig value)
        {
            var config = value as T;
            return EquipmentConfigs.IndexOf(config);
        }

        public override IEnumerator<BaseEquipmentConfig> GetEnumerator()
        {
            return EquipmentConfigs.GetEnumerator();
        }

        public override bool Contains(BaseEquipmentConfig value)
        {
            var config = value as T;
            return EquipmentConfigs.Contains(config);
        }

        /// <summary>
        /// The logic gets RemoveAt for each index from 0 upward while the list still holds its
        /// items; the list is emptied only afterwards.
        /// </summary>
        internal void Clear()
        {
            for (var i = 0; i < EquipmentConfigs.Count; i++) EquipmentLogic.RemoveAt(i);
            EquipmentConfigs.Clear();
        }
    }
}

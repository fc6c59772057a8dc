/*
 * Writer-side helpers that flatten dictionaries into indexed keys, store configs by their id, and
 * write snapshots of collections.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using System;
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    public static class IDataWriterExtensions
    {
        /// <summary>
        /// For name "items" holding two entries this writes items.count = 2, then items.key0,
        /// items.value0, items.key1, items.value1. A null dictionary writes only items.count = -1.
        /// </summary>
        public static void WriteDictionary<TKey, TValue>(this IDataWriter writer, IDictionary<TKey, TValue> dictionary,
            string name)
        {
            if (dictionary == null)
            {
                writer.Write(-1, name + ".count");
                return;
            }

            writer.Write(dictionary.Count, name + ".count");
            int index = 0;
            foreach (KeyValuePair<TKey, TValue> keyValue in dictionary)
            {
                writer.Write(keyValue.Key, $"{name}.key{index}");
                writer.Write(keyValue.Value, $"{name}.value{index}");
                index++;
            }
        }

        public static void WriteConfig<TConfig>(this IDataWriter writer, TConfig config, string name)
            where TConfig : DatabaseObject
        {
            writer.Write(config.Id, name);
        }

        /// <summary>
        /// Writes a new shallow copy, so changes made to the original afterwards cannot touch the
        /// data being written. A null dictionary makes the copy constructor throw.
        /// </summary>
        public static void WriteCopy<TKey, TValue>(this IDataWriter writer, Dictionary<TKey, TValue> dictionary,
            string name)
        {
            var dictionaryCopy = new Dictionary<TKey, TValue>(dictionary);
            writer.Write(dictionaryCopy, name);
        }
        
        public static void WriteCopy<TElement>(this IDataWriter writer, List<TElement> list,
            string name)
        {
            var listCopy = new List<TElement>(list);
            writer.Write(listCopy, name);
        }
    }
}

/*
 * Reader-side helpers. They read a property through an expression, read into an object without
 * replacing the caller's reference, resolve a database config from its saved id, and rebuild a
 * dictionary from the flat keys that WriteDictionary produces.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using System.Collections.Generic;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Oblelin.Game.SaveLoad
{
    public static class IDataReaderExtensions
    {
        /// <summary>
        /// The selector must be a plain property access such as x =&gt; x.Health; the property name
        /// becomes the save key. The current property value is passed in by ref, and whatever the
        /// reader leaves is assigned back.
        /// </summary>
        public static void ReadProperty<TProperty, TObject>(this IDataReader reader, TObject target, Expression<Func<TObject, TProperty>> propertySelector)
        {
            MemberExpression member =  propertySelector.Body as MemberExpression;
            PropertyInfo property = member.Member as PropertyInfo;
            TProperty field = (TProperty)property.GetValue(target);
            reader.Read(ref field, member.Member.Name);
            property.SetValue(target, field);
        }
        
        /// <summary>
        /// Reads into a local copy of the reference. If the reader replaces the object, the caller
        /// never sees it; only changes made to the existing instance take effect.
        /// </summary>
        public static void ReadNotRef<TValue>(this IDataReader reader, TValue value, string name)
            where TValue : class
        {
            TValue valueTemp = value;
            reader.Read(ref valueTemp, name);
        }

        public static void ReadConfig<TConfig>(this IDataReader reader, ref TConfig config, string name) where TConfig : DatabaseObject
        {
            ConfigId id = default;
            reader.Read(ref id, name);
            config = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<TConfig>(id);
        }

        /// <summary>
        /// Mirrors WriteDictionary. A count of -1 means null was saved. An existing dictionary is
        /// cleared and reused. A repeated key makes Add throw.
        /// </summary>
        public static void ReadDictionary<TKey, TValue>(this IDataReader reader, ref Dictionary<TKey, TValue> dictionary, string name)
        {
            int count = 0;
            reader.Read(ref count, name + ".count");

            if (count == -1)
            {
                dictionary = null;
                return;
            }

            if (dictionary == null)
            {
                dictionary = new Dictionary<TKey, TValue>(count);
            }
            else
            {
                dictionary.Clear();
            }
            
            for (int index = 0; index < count; index++)
            {
                TKey key = default;
                TValue value = default;

                reader.Read(ref key, $"{name}.key{index}");
                reader.Read(ref value, $"{name}.value{index}");
                
                dictionary.Add(key, value);
            }
        }
    }
}

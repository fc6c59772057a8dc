// Stand-in for Unity.Properties' dictionary bag: a container whose values are its key-value pairs.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public class DictionaryPropertyBag<TDictionary, TKey, TValue> : PropertyBag<TDictionary>
        where TDictionary : IDictionary<TKey, TValue>
    {
        internal override void Accept(IVisitor visitor, ref TDictionary dictionary)
        {
            visitor.VisitDictionary(this, ref dictionary);
        }

        internal TDictionary Build(TDictionary existing, List<KeyValuePair<TKey, TValue>> pairs)
        {
            IDictionary<TKey, TValue> target = existing;
            if (target == null || target.IsReadOnly)
            {
                target = (IDictionary<TKey, TValue>)Activator.CreateInstance(typeof(TDictionary).IsInterface ? typeof(Dictionary<TKey, TValue>) : typeof(TDictionary));
            }
            target.Clear();
            foreach (var pair in pairs)
            {
                target[pair.Key] = pair.Value;
            }
            return (TDictionary)target;
        }
    }
}

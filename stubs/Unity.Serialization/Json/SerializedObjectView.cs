// Stand-in for Unity.Serialization.Json.SerializedObjectView: a read-only view of a JSON object's members.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public readonly struct SerializedObjectView : IEnumerable<SerializedMemberView>
    {
        internal readonly UnsafeValueView View;

        internal SerializedObjectView(UnsafeValueView view)
        {
            View = view;
        }

        public static implicit operator SerializedValueView(SerializedObjectView view)
        {
            return new SerializedValueView(view.View);
        }

        public SerializedValueView this[string name]
        {
            get
            {
                var value = View.Find(name);
                if (value == null)
                {
                    throw new KeyNotFoundException($"The JSON object has no member '{name}'");
                }
                return new SerializedValueView(value);
            }
        }

        public bool TryGetMember(string name, out SerializedMemberView member)
        {
            var value = View.Find(name);
            member = new SerializedMemberView(value);
            return value != null;
        }

        public IEnumerator<SerializedMemberView> GetEnumerator()
        {
            if (View.Members == null)
            {
                yield break;
            }
            foreach (var member in View.Members)
            {
                yield return new SerializedMemberView(member.Value, member.Key);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool TryGetValueAsFloat(string name, out float value)
        {
            var member = View.Find(name);
            value = 0f;
            return member != null && float.TryParse(member.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}

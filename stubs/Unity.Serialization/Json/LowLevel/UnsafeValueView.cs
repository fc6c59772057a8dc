// Stand-in for Unity.Serialization.Json's raw value view: one parsed JSON value, the node the public views wrap.
using System.Collections.Generic;

namespace Unity.Serialization.Json.LowLevel
{
    internal sealed class UnsafeValueView
    {
        internal TokenType Type;
        internal string Text;
        internal List<KeyValuePair<string, UnsafeValueView>> Members;
        internal List<UnsafeValueView> Elements;

        internal bool IsNull => Type == TokenType.Primitive && Text == "null";

        internal UnsafeValueView Find(string name)
        {
            if (Members != null)
            {
                foreach (var member in Members)
                {
                    if (member.Key == name)
                    {
                        return member.Value;
                    }
                }
            }
            return null;
        }
    }
}

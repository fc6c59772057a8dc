/*
 * Reserved key strings for save entries; the $ prefix sets them apart from ordinary field names,
 * and NULL_VALUE is the text written for null.
 */
namespace Oblelin.Game.SaveLoad
{
    public static class EntryKeyNames
    {
        public const string OBJECT_KEY = "$object";
        public const string META_KEY = "$meta";
        public const string CREATOR_KEY = "$creator";
        public const string HAS_VALUE_KEY = "$hasValue";
        public const string TYPE_KEY = "$hasValue";
        public const string NULL_VALUE = "null";
    }
}

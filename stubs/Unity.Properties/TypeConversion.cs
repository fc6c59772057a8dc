// Stand-in for Unity.Properties.TypeConversion: converts between primitive types, strings and enums.
using System;
using System.Globalization;

namespace Unity.Properties
{
    public static class TypeConversion
    {
        public static bool TryConvert<TSource, TDestination>(TSource source, out TDestination destination)
        {
            if (source is TDestination same)
            {
                destination = same;
                return true;
            }
            var type = typeof(TDestination);
            try
            {
                object result;
                if (type.IsEnum)
                {
                    result = source is string text
                        ? Enum.Parse(type, text)
                        : Enum.ToObject(type, Convert.ChangeType(source, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
                }
                else
                {
                    // Float or double to an integer type goes through Convert, which rounds (3.7
                    // gives 4, 2.5 gives 2); Unity's converters cast, so 3.7 gives 3.
                    result = type == typeof(string)
                        ? Convert.ToString(source, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(source, type, CultureInfo.InvariantCulture);
                }
                destination = (TDestination)result;
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                destination = default;
                return false;
            }
        }
    }
}

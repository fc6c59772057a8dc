// Stand-in for UnityEngine.ColorUtility: colours to and from HTML hex strings.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}";
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            // Only '#' hex forms parse here; Unity also accepts colour names such as red or cyan
            // without the '#'.
            string hex = htmlString != null && htmlString.StartsWith("#") ? htmlString.Substring(1) : null;
            if (hex == null || !(hex.Length == 3 || hex.Length == 4 || hex.Length == 6 || hex.Length == 8)
                || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _))
            {
                return false;
            }
            int digits = hex.Length <= 4 ? 1 : 2;
            byte Channel(int i, byte fallback)
            {
                if ((i + 1) * digits > hex.Length)
                {
                    return fallback;
                }
                string part = hex.Substring(i * digits, digits);
                return byte.Parse(digits == 1 ? part + part : part, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            color = new Color32(Channel(0, 0), Channel(1, 0), Channel(2, 0), Channel(3, 255));
            return true;
        }
    }
}

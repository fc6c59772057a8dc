/*
 * Grouped by game area in nested static classes; the string value of each constant is the
 * parameter name that localized text must use.
 */
namespace Oblelin.Game.Localization
{
    /// <summary>
    /// Constants that are used to pass as parameter to I2 Localization
    /// </summary>
    public static class LocalizationParametersConstant
    {
        public static class Calendar
        {
            public const string CURRENT_DAY = "CURRENT_DAY";
            public const string CURRENT_YEAR = "CURRENT_YEAR";
            public const string TOTAL_DAYS = "TOTAL_DAYS";
        }

        public static class Character
        {
            public const string ATTRIBUTE_POINTS = "ATTRIBUTE_POINTS";
            /// <summary>
            /// The value has no underscore, unlike the constant's name, so templates must use
            /// VISITORNAME.
            /// </summary>
            public const string VISITOR_NAME = "VISITORNAME";
        }

        /// <summary>
        /// Area-neutral names reused wherever a template needs a generic value, count, name,
        /// operation, comparison or storage.
        /// </summary>
        public static class General
        {
            public const string STAMINA = "STAMINA";
            public const string CURRENT = "CURRENT";
            public const string TOTAL = "TOTAL";
            public const string VALUE = "VALUE";
            public const string NAME = "NAME";
            public const string OPERATION = "OPERATION";
            public const string COMPARISON = "COMPARISON";
            public const string STORAGE = "STORAGE";
        }

        public static class Production
        {
            public const string CRAFT_POINTS = "CRAFT_POINTS";
        }

        public static class Research
        {
            public const string RESEARCH_POINTS = "RESEARCH_POINTS";
        }
    }
}

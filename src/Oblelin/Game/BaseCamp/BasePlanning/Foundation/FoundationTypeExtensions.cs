namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public static class FoundationTypeExtensions
    {
        /// <summary>
        /// Covers only Derelict1 to Derelict4, so Derelict5 to Derelict8 count as both derelict and
        /// not derelict.
        /// </summary>
        public static bool IsNotDerelict(this FoundationType value)
        {
            return value != FoundationType.Derelict1
                && value != FoundationType.Derelict2
                && value != FoundationType.Derelict3
                && value != FoundationType.Derelict4;
        }

        public static bool IsDerelict(this FoundationType value)
        {
            return value == FoundationType.Derelict1
                || value == FoundationType.Derelict2
                || value == FoundationType.Derelict3
                || value == FoundationType.Derelict4
                || value == FoundationType.Derelict5
                || value == FoundationType.Derelict6
                || value == FoundationType.Derelict7
                || value == FoundationType.Derelict8;
        }
    }
}

/*
 * Classifies foundation types: IsDerelict is true only for Derelict1 through Derelict8, and
 * IsNotDerelict is its negation, so None and every other type count as not derelict.
 */
namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public static class FoundationTypeExtensions
    {
        public static bool IsNotDerelict(this FoundationType value)
        {
            return !value.IsDerelict();
        }

        public static bool IsDerelict(this FoundationType value)
        {
            // Each derelict value is listed one by one rather than as a range, so a new derelict
            // variant must be added here.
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

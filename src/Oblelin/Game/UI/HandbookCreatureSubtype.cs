/*
 * Handbook creature subtypes, numbered 0 to 4.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookCreatureSubtype
    {
        Normal,
        Insect,
        Anomaly,
        Champion,
        Boss
    }
}

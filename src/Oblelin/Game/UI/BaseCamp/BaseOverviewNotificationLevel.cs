/*
 * Three notification levels, Low to High, numbered 0 to 2.
 */
namespace Oblelin.Game.UI.BaseCamp
{
    public enum BaseOverviewNotificationLevel
    {
        Low,
        Medium,
        High
    }
}

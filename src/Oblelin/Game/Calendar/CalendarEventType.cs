/*
 * Three calendar event kinds; Birthday is zero and so the default.
 */
namespace Oblelin.Game.Calendar;

public enum CalendarEventType
{
    Birthday,
    Festival,
    Anomaly
}

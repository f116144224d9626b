/*
 * Internal enums for calendar move directions (left or right) and for monthly, weekly or daily
 * views.
 */
namespace GalneVan.Widgets.BriroNex.Calendar
{
    internal enum CalMoveDirection
    {
        Left,
        Right
    }

    internal enum CalendarView
    {
        Monthly,
        Weekly,
        Daily
    }
}

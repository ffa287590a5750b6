namespace JalreVo.Views.ContentViews
{
    /// <summary>
    /// The calendar page's month view. Everything the page uses (MonthViewSettings,
    /// CustomDayLabels, EnableDatesInPast, SelectedDate, MoveToDate, DisplayDate, Forward,
    /// Backward, SelectionChanged) is Syncfusion's SfCalendar API, so nothing is added here.
    /// </summary>
    public class CalendarView : Syncfusion.SfCalendar.XForms.SfCalendar
    {
    }
}

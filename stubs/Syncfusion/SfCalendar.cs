// Stand-in for Syncfusion.SfCalendar.XForms: written from the app's calls (CalendarPage, its CalendarView
// and CalendarPageViewModel); not the real package. Nothing is drawn: the calendar keeps the shown
// month and the selected day, moves between months, and says when the selection changes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class SfCalendar : View
    {
        // Today, so code that reads SelectedDate.Value before any tap has a day to start from.
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay,
                defaultValueCreator: b => (DateTime?)DateTime.Today,
                propertyChanged: (b, o, n) => ((SfCalendar)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs((DateTime?)n)));

        public static readonly BindableProperty DisplayDateProperty =
            BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(SfCalendar), default(DateTime),
                defaultValueCreator: b => DateTime.Today);

        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfCalendar), default(DateTime),
                propertyChanged: (b, o, n) => ((SfCalendar)b).DisplayDate = (DateTime)n);

        public static readonly BindableProperty MonthViewSettingsProperty =
            BindableProperty.Create(nameof(MonthViewSettings), typeof(MonthViewSettings), typeof(SfCalendar));

        public static readonly BindableProperty CustomDayLabelsProperty =
            BindableProperty.Create(nameof(CustomDayLabels), typeof(List<string>), typeof(SfCalendar));

        public static readonly BindableProperty EnableDatesInPastProperty =
            BindableProperty.Create(nameof(EnableDatesInPast), typeof(bool), typeof(SfCalendar), true);

        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar));

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public DateTime DisplayDate
        {
            get { return (DateTime)GetValue(DisplayDateProperty); }
            set { SetValue(DisplayDateProperty, value); }
        }

        public DateTime MoveToDate
        {
            get { return (DateTime)GetValue(MoveToDateProperty); }
            set { SetValue(MoveToDateProperty, value); }
        }

        public MonthViewSettings MonthViewSettings
        {
            get { return (MonthViewSettings)GetValue(MonthViewSettingsProperty); }
            set { SetValue(MonthViewSettingsProperty, value); }
        }

        public List<string> CustomDayLabels
        {
            get { return (List<string>)GetValue(CustomDayLabelsProperty); }
            set { SetValue(CustomDayLabelsProperty, value); }
        }

        public bool EnableDatesInPast
        {
            get { return (bool)GetValue(EnableDatesInPastProperty); }
            set { SetValue(EnableDatesInPastProperty, value); }
        }

        public CalendarEventCollection DataSource
        {
            get { return (CalendarEventCollection)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        // Month view: next and previous month.
        public void Forward()
        {
            DisplayDate = DisplayDate.AddMonths(1);
        }

        public void Backward()
        {
            DisplayDate = DisplayDate.AddMonths(-1);
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(DateTime? dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime? DateTime { get; }
    }

    public class MonthViewSettings
    {
        public Color CurrentMonthBackgroundColor { get; set; }

        public Color CurrentMonthTextColor { get; set; }

        public Color PreviousMonthBackgroundColor { get; set; }

        public Color PreviousMonthTextColor { get; set; }

        public Color DayHeaderBackgroundColor { get; set; }

        public Color DayHeaderTextColor { get; set; }

        public Color HeaderBackgroundColor { get; set; }

        public Color HeaderTextColor { get; set; }

        public Color TodayTextColor { get; set; }

        public Color TodayBorderColor { get; set; }

        public Color TodaySelectionBackgroundColor { get; set; }

        public Color TodaySelectionTextColor { get; set; }

        public Color SelectedDayTextColor { get; set; }

        public Color InlineBackgroundColor { get; set; }

        public Color WeekEndBackgroundColor { get; set; }

        public Color DateSelectionColor { get; set; }

        public SelectionShape SelectionShape { get; set; }
    }

    public enum SelectionShape
    {
        Fill,
        Circle,
    }

    public class CalendarInlineEvent
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public Color Color { get; set; }
    }

    public class CalendarEventCollection : ObservableCollection<CalendarInlineEvent>
    {
    }
}

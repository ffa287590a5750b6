// Stand-in for Syncfusion.SfCalendar.XForms: written from the app's calls (CalendarPage, its CalendarView
// and CalendarPageViewModel); not the real package. Nothing is drawn: the calendar keeps the shown
// month and the selected day, moves between months, and says when the user picks a day. The shown
// month's view holds 42 days (six weeks, Sun to Sat) from the last Sunday before its first day. For the
// text screen it holds a date picker (the day the user taps) and a line naming the shown month and
// its days that carry an event marker.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class SfCalendar : ContentView
    {
        // Today, so code that reads SelectedDate.Value before any tap has a day to start from. Set
        // by code it raises no SelectionChanged: only the user's pick does.
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay,
                defaultValueCreator: b => (DateTime?)DateTime.Today,
                propertyChanged: (b, o, n) => ((SfCalendar)b).Show());

        // The first day of the shown month.
        public static readonly BindableProperty DisplayDateProperty =
            BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(SfCalendar), default(DateTime),
                defaultValueCreator: b => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1),
                propertyChanged: (b, o, n) => ((SfCalendar)b).Show());

        // A day of the shown month's view keeps that month; any other date shows the month that holds it.
        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfCalendar), default(DateTime),
                propertyChanged: (b, o, n) => ((SfCalendar)b).MoveTo((DateTime)n));

        public static readonly BindableProperty MonthViewSettingsProperty =
            BindableProperty.Create(nameof(MonthViewSettings), typeof(MonthViewSettings), typeof(SfCalendar));

        public static readonly BindableProperty CustomDayLabelsProperty =
            BindableProperty.Create(nameof(CustomDayLabels), typeof(List<string>), typeof(SfCalendar));

        public static readonly BindableProperty EnableDatesInPastProperty =
            BindableProperty.Create(nameof(EnableDatesInPast), typeof(bool), typeof(SfCalendar), true);

        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar),
                propertyChanged: (b, o, n) => ((SfCalendar)b).Watch((CalendarEventCollection)o, (CalendarEventCollection)n));

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private readonly DatePicker _day = new DatePicker();
        private readonly Label _marks = new Label();
        private bool _showing;

        public SfCalendar()
        {
            _day.DateSelected += (sender, e) =>
            {
                if (_showing)
                {
                    return;
                }
                SelectedDate = e.NewDate;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(e.NewDate));
            };
            Content = new StackLayout { Children = { _day, _marks } };
            Show();
        }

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

        private void MoveTo(DateTime date)
        {
            var dayBefore = DisplayDate.AddDays(-1);
            var viewStart = dayBefore.AddDays(-(int)dayBefore.DayOfWeek);
            if (date.Date < viewStart || date.Date >= viewStart.AddDays(42))
            {
                DisplayDate = new DateTime(date.Year, date.Month, 1);
            }
        }

        private void Watch(CalendarEventCollection old, CalendarEventCollection events)
        {
            if (old != null)
            {
                old.CollectionChanged -= Changed;
            }
            if (events != null)
            {
                events.CollectionChanged += Changed;
            }
            Show();
        }

        private void Changed(object sender, NotifyCollectionChangedEventArgs e) => Show();

        // The selected day in the picker, then e.g. "June 2026: 3, 17" for the shown month and its marked days.
        private void Show()
        {
            _showing = true;
            _day.Date = SelectedDate ?? DateTime.Today;
            _showing = false;
            var days = (DataSource ?? new CalendarEventCollection())
                .Where(e => e.StartTime.Year == DisplayDate.Year && e.StartTime.Month == DisplayDate.Month)
                .Select(e => e.StartTime.Day).Distinct().OrderBy(d => d);
            _marks.Text = DisplayDate.ToString("MMMM yyyy") + ": " + (days.Any() ? string.Join(", ", days) : "no markers");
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

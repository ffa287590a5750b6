/*
 * Builds a themed Syncfusion calendar in code and places it as the list view's header. Its
 * selected date and data source are bound to the page's view model. The previous and next buttons
 * fade the tapped view, then shift the selected date by a day, month or year, depending on which
 * segment is chosen. In daily mode a new selection also scrolls the calendar, and the calendar
 * header is shown only while daily is selected.
 */
#pragma warning disable 1591

namespace JalreVo.Views {
    using System;
    using System.Collections.Generic;
    using Prism.Navigation;
    using Xamarin.Forms;
    
    
    public partial class CalendarPage : global::Xamarin.Forms.ContentPage, IDestructible {

        private JalreVo.Views.ContentViews.CalendarView calendar;

        public CalendarPage() {
            // Runs before the lines below that use listview and segment, which this class never
            // creates itself.
            this.InitializeComponent();
            calendar = new JalreVo.Views.ContentViews.CalendarView();
            // Colours come from the application's resource dictionary, so the Primary, Orange and
            // Yellow keys must exist or the lookup throws.
            calendar.MonthViewSettings = new Syncfusion.SfCalendar.XForms.MonthViewSettings { CurrentMonthBackgroundColor = (Color)Application.Current.Resources["Primary"], CurrentMonthTextColor = Color.White,
                PreviousMonthBackgroundColor = (Color)Application.Current.Resources["Primary"], PreviousMonthTextColor = Color.Gray,
                DayHeaderBackgroundColor = (Color)Application.Current.Resources["Primary"], HeaderBackgroundColor = (Color)Application.Current.Resources["Primary"],
                HeaderTextColor = Color.White, TodayTextColor = (Color)Application.Current.Resources["Orange"], SelectedDayTextColor = Color.White,
                TodaySelectionBackgroundColor = (Color)Application.Current.Resources["Orange"], TodaySelectionTextColor = Color.White, TodayBorderColor = Color.Transparent,
                InlineBackgroundColor = (Color)Application.Current.Resources["Primary"], WeekEndBackgroundColor = (Color)Application.Current.Resources["Primary"],
                DateSelectionColor = (Color)Application.Current.Resources["Orange"], DayHeaderTextColor= (Color)Application.Current.Resources["Yellow"],
                SelectionShape = Syncfusion.SfCalendar.XForms.SelectionShape.Circle
            };
            // Seven labels, starting on Sunday.
            var customDayLabels = new List<string>() { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", };
            calendar.CustomDayLabels = customDayLabels;
            calendar.EnableDatesInPast = true;
            calendar.SelectionChanged += Handle_SelectionChanged;
            // The view model loads the range around its DateSelected and marks its Events.
            calendar.SetBinding(Syncfusion.SfCalendar.XForms.SfCalendar.SelectedDateProperty, nameof(ViewModels.CalendarPageViewModel.DateSelected));
            calendar.SetBinding(Syncfusion.SfCalendar.XForms.SfCalendar.DataSourceProperty, nameof(ViewModels.CalendarPageViewModel.Events));
            
            // The same calendar instance is kept and reattached later, so its selection and
            // position survive switching segments.
            listview.Header = calendar;
            segment.Children = new List<string> { AppResources.Daily, AppResources.Monthly, AppResources.Yearly };
        }

        /// <summary>
        /// Fades the tapped view to 0.3 and back over about 600 ms in total, and only then
        /// advances.
        /// </summary>
        public async void MoveToNextMonth(object sender, EventArgs e)
        {
            var imageView = sender as View;
            await imageView.FadeTo(0.3, 300);
            await imageView.FadeTo(1, 300);
            UpdateDate(1);
        }

        public async void MoveToPreviousMonth(object sender, EventArgs e)
        {
            var imageView = sender as View;
            await imageView.FadeTo(0.3, 300);
            await imageView.FadeTo(1, 300);
            UpdateDate(-1);
        }

        /// <summary>
        /// In daily mode, scrolls the visible month to follow the new selection; other modes leave
        /// the display where it is.
        /// </summary>
        public void Handle_SelectionChanged(object sender, EventArgs e)
        {
            if (calendar == null)
                return;

            if(segment.ItemSelected == AppResources.Daily)
                calendar.MoveToDate = calendar.SelectedDate.Value;
        }

        /// <summary>
        /// Requires SelectedDate to have a value, since each branch reads Value. Monthly mode
        /// changes only the selected date.
        /// </summary>
        void UpdateDate(int offset)
        {
            if (calendar == null)
                return;
            
            if (segment.ItemSelected == AppResources.Yearly)
            {
                calendar.SelectedDate = calendar.SelectedDate.Value.AddYears(offset);
                calendar.MoveToDate = calendar.DisplayDate.AddYears(offset);
            }            
            else if(segment.ItemSelected == AppResources.Daily)
            {
                calendar.SelectedDate = calendar.SelectedDate.Value.AddDays(offset);
                calendar.MoveToDate = calendar.DisplayDate.AddDays(offset);
                // The calendar is paged when a daily step crosses a month boundary. For example,
                // going forward from Jan 31 gives Feb 1, whose Day is 1, so it pages forward.
                // Going back from Feb 1 gives Jan 31, and Jan 31 plus one day has Day 1, so it
                // pages backward.
                if(offset == 1)
                {
                    if(calendar.SelectedDate.Value.Day == 1)
                        MoveCalendar(offset);
                }
                else if(calendar.SelectedDate.Value.AddDays(1).Day == 1)
                    MoveCalendar(offset);
            }
            else
                calendar.SelectedDate = calendar.SelectedDate.Value.AddMonths(offset);            
        }

        /// <summary>
        /// Any direction other than 1 pages backward.
        /// </summary>
        void MoveCalendar(int direction)
        {
            if (direction == 1)
                calendar.Forward();
            else
                calendar.Backward();
        }

        /// <summary>
        /// Hides the calendar header outside daily mode.
        /// </summary>
        void Handle_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (segment.ItemSelected == AppResources.Daily)
                listview.Header = calendar;
            else
                listview.Header = null;
        }

        /// <summary>
        /// Prism's IDestructible hook; the body is empty.
        /// </summary>
        public void Destroy()
        {
           
        }
    }
}
#pragma warning restore 1591

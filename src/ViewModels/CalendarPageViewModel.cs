/*
 * Loads the signed-in user's agreements for a date range and exposes them both as a list (Data,
 * DataCopy) and as calendar markers (Events), switching between daily, monthly and yearly views.
 * Changes to ActualCalendarType, DateSelected or the label binding all funnel into
 * LoadDataCommand, which runs LoadData. Since several triggers can start overlapping loads,
 * _loadVersion lets only the newest load write its results. Tapping an agreement navigates to its
 * details page, with IsBusy and a loading indicator covering the navigation.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Data holds the agreements listed under the calendar, and Events the markers drawn on the
    /// calendar itself.
    /// </summary>
    public class CalendarPageViewModel : BaseListViewModel<AgreementGetResponse>
    {
        #region Members
        private ICommand _onItemSelectedCommand;
        private DelegateCommand _loadDataCommand;
        private DelegateCommand<AgreementGetResponse> _onAgreementDetailsCommand;
        #endregion

        #region Properties
        public ICommand OnItemSelectedCommand
        {
            get
            {
                return _onItemSelectedCommand;
            }

            set
            {
                if (Equals(_onItemSelectedCommand, value))
                    return;

                _onItemSelectedCommand = value;
                RaisePropertyChanged(nameof(OnItemSelectedCommand));
            }
        }

        /// <summary>
        /// Compared against the Daily, Monthly and Yearly resource strings; any other value gets
        /// the year-only label but the monthly date range.
        /// </summary>
        private string _actualCalendarType = AppResources.Daily;
        /// <summary>
        /// Always requested as page 1 with 20 items; nothing in this class changes it.
        /// </summary>
        private int _actualPage = 1;
        /// <summary>
        /// Incremented by each LoadData call; a load whose captured number no longer matches has
        /// been overtaken by a newer one and drops its results.
        /// </summary>
        private int _loadVersion;

        public string ActualCalendarType
        {
            get { return _actualCalendarType; }
            set
            {
                if (string.Equals(_actualCalendarType, value, StringComparison.Ordinal))
                    return;

                _actualCalendarType = value;
                // Raising the label change makes bound views re-read CalendarDisplayFormattedDate,
                // whose getter starts a reload for the new mode.
                RaisePropertyChanged(nameof(CalendarDisplayFormattedDate));
                RaisePropertyChanged(nameof(ActualCalendarType));
            }
        }

        public string CalendarDisplayFormattedDate
        {
            get
            {
                // Each read starts a load, so every change notification raised for this label by
                // the ActualCalendarType, DateSelected and LoadDataCommand setters leads to a
                // refetch when it is bound; _loadVersion sorts out the overlapping loads.
                LoadDataCommand.Execute();
                // Daily shows just the month name, Monthly adds the year, and any other mode shows
                // the year alone.
                if (ActualCalendarType == AppResources.Daily)
                    return DateSelected.ToString("MMMM");
                else if (ActualCalendarType == AppResources.Monthly)
                    return DateSelected.ToString("MMMM yyyy");
                else
                    return DateSelected.ToString("yyyy");
            }
        }

        private CalendarEventCollection _events = new CalendarEventCollection();
        public CalendarEventCollection Events
        {
            get
            {
                return _events;
            }

            set
            {
                if (Equals(_events, value))
                    return;

                _events = value;
                RaisePropertyChanged(nameof(Events));
            }
        }

        private DateTime _dateSelected = DateTime.Now;

        public DateTime DateSelected
        {
            get { return _dateSelected; }
            set
            {
                if (DateTime.Equals(_dateSelected, value))
                    return;

                _dateSelected = value;
                RaisePropertyChanged(nameof(CalendarDisplayFormattedDate));
                RaisePropertyChanged(nameof(DateSelected));

                // In daily mode a new date changes which agreements pass the day filter, so the
                // list is reloaded here as well.
                if (ActualCalendarType == AppResources.Daily)
                    LoadDataCommand.Execute();
            }
        }

        public DelegateCommand LoadDataCommand
        {
            get
            {
                return _loadDataCommand;
            }

            set
            {
                if (Equals(_loadDataCommand, value))
                    return;

                _loadDataCommand = value;
                RaisePropertyChanged(nameof(CalendarDisplayFormattedDate));
                RaisePropertyChanged(nameof(LoadDataCommand));
            }
        }

        public DelegateCommand<AgreementGetResponse> OnAgreementDetailsCommand
        {
            get { return _onAgreementDetailsCommand; }
            set
            {
                if (Equals(OnAgreementDetailsCommand, value))
                    return;

                _onAgreementDetailsCommand = value;
                RaisePropertyChanged(nameof(OnAgreementDetailsCommand));
            }
        }
        #endregion

        #region Constructor
        public CalendarPageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {

            Analytics.TrackEvent("User Navigated to Calendar Page");

            LoadDataCommand = new DelegateCommand(async () => await RunSafe(LoadData()));

            OnAgreementDetailsCommand = new DelegateCommand<AgreementGetResponse>(async (agreement) =>
            {
                // Ignores further taps while a navigation started here is still running; IsBusy
                // and the loading indicator are switched on and off on the main thread around the
                // awaited navigation.
                if (IsBusy)
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                    AcrPageDialog.ShowLoading();
                });

                var navigationParams = new NavigationParameters
                {
                    {"Agreement", agreement }
                };

                await NavigationService.NavigateAsync("AgreementDetailsPage", navigationParams);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                    AcrPageDialog.HideLoading();
                });
            });

            // The selector passes the mode string directly; setting it raises the label change
            // that triggers a reload.
            OnItemSelectedCommand = new Command<string>((param) =>
            {
                ActualCalendarType = param;
            });
        }
        #endregion

        #region Methods
        private async System.Threading.Tasks.Task LoadData()
        {

            // Claims a version before any await, so the later checks can tell whether a newer load
            // has started in the meantime.
            var loadVersion = ++_loadVersion;
            // Empties the list straight away so rows from the previous range are not shown while
            // the request runs.
            Data = new ObservableCollection<AgreementGetResponse>();

            DateTime StartDate = DateSelected;
            DateTime EndDate = DateSelected;

            // Yearly covers the whole calendar year; Daily and Monthly both fetch the whole month,
            // so a day in February of a leap year gives the 1st to the 29th, and daily mode
            // narrows the list afterwards.
            if (ActualCalendarType == AppResources.Yearly)
            {
                StartDate = new DateTime(DateSelected.Year, 1, 1);
                EndDate = new DateTime(DateSelected.Year, 12, 31);
            }
            else
            {
                StartDate = new DateTime(DateSelected.Year, DateSelected.Month, 1);
                EndDate = new DateTime(DateSelected.Year, DateSelected.Month, DateTime.DaysInMonth(DateSelected.Year, DateSelected.Month));
            }

            // Dates are sent as yyyy-MM-dd; only the first 20 agreements of the range come back,
            // since _actualPage stays at 1.
            var agreementsResponse = await _apiManager.GetAgreementsByRange(_actualPage, 20, StartDate.ToString("yyyy-MM-dd"), EndDate.ToString("yyyy-MM-dd"));

            var response = await agreementsResponse.Content.ReadAsStringAsync();

            // Stale check after the network await: a newer load owns Data now, so this one leaves
            // Data, Events and HasNoData alone.
            if (loadVersion != _loadVersion)
                return;

            if (agreementsResponse.IsSuccessStatusCode)
            {
                var agreementsList = await System.Threading.Tasks.Task.Run(() => JsonConvert.DeserializeObject<List<AgreementGetResponse>>(response));
                // Checked again because deserialising is a further await during which another load
                // can start.
                if (loadVersion != _loadVersion)
                    return;
                if (ActualCalendarType == AppResources.Daily)
                {
                    // Compared as yyyy-MM-dd strings so the time of day is ignored; only
                    // agreements starting on the selected day are listed.
                    this.Data = new ObservableCollection<AgreementGetResponse>(agreementsList.Where(prop => prop.StartDate.ToString("yyyy-MM-dd") == DateSelected.ToString("yyyy-MM-dd")));
                }
                else
                {
                    this.Data = new ObservableCollection<AgreementGetResponse>(agreementsList);
                }

                // DataCopy gets its own collection holding the same items as Data.
                DataCopy = new ObservableCollection<AgreementGetResponse>(this.Data);

                // Markers come from the unfiltered list, so the calendar shows the whole fetched
                // range even in daily mode; each marker starts and ends at the agreement's start
                // time.
                this.Events.Clear();

                foreach (var agreement in agreementsList)
                {
                    this.Events.Add(new CalendarInlineEvent
                    {
                        StartTime = agreement.StartDate,
                        EndTime = agreement.StartDate,
                        Color = Color.Orange
                    });
                }
            }
            else
            {
                // The list stays as the empty collection set at the start of the load.
                AcrPageDialog.Toast(AppResources.AgreementLoadError, TimeSpan.FromSeconds(3));
            }

            // Runs after success and failure alike; on failure Data is still the empty collection
            // from the start, so HasNoData becomes true.
            HasNoData = (this.Data == null || this.Data.Count == 0);
        }

        #endregion
    }
}

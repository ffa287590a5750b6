/*
 * Lists the user's agreement history in pages of 20, using the Data collection inherited from
 * BaseListViewModel. OnNavigatedTo runs the refresh command, which resets _pageNumber to 1 and
 * replaces Data. The load-more command appends the next page while LoadMoreEnable holds, and each
 * non-empty page moves _pageNumber on by one. DataCopy is assigned Data after every successful
 * load and every sort. The sort sheet reorders only rows already loaded, and tapping a row
 * navigates with a minimal AgreementGetResponse.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalreVo.Models.Requests;
using JalreVo.Helpers;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// The History tab: the user's agreements as the back end's history lists them, the last
    /// changed first, 20 a page; a row opens that agreement's history log.
    /// </summary>
    public class HistoryPageViewModel : BaseListViewModel<AgreementHistoryGetResponse>, INavigatedAware
    {
        #region Members
        private DelegateCommand<AgreementHistoryGetResponse> _onUserAgreementsHistoryDetailsCommand;
        private DelegateCommand _onLoadMoreCommand;
        private DelegateCommand _onRefreshCommand;
        /// <summary>
        /// Stays true until a page returns fewer than 20 rows.
        /// </summary>
        private bool _loadMoreEnable = true;
        /// <summary>
        /// The 1-based page to request next. Refresh resets it, and each non-empty page advances it
        /// by one.
        /// </summary>
        private int _pageNumber = 1;
        #endregion

        #region Properties
        /// <summary>
        /// Written by hand instead of with SetProperty. It raises PropertyChanged only when the
        /// value actually changes.
        /// </summary>
        public bool LoadMoreEnable
        {
            get { return _loadMoreEnable; }
            set
            {
                if (_loadMoreEnable == value)
                    return;

                _loadMoreEnable = value;
                RaisePropertyChanged(nameof(LoadMoreEnable));
            }
        }
        #endregion

        #region Commands
        public DelegateCommand<AgreementHistoryGetResponse> OnUserAgreementsHistoryDetailsCommand
        {
            get { return _onUserAgreementsHistoryDetailsCommand; }
            set
            {
                if (Equals(_onUserAgreementsHistoryDetailsCommand, value))
                    return;

                _onUserAgreementsHistoryDetailsCommand = value;
                RaisePropertyChanged(nameof(OnUserAgreementsHistoryDetailsCommand));
            }
        }

        public DelegateCommand OnLoadMoreCommand
        {
            get { return _onLoadMoreCommand; }
            set
            {
                if (Equals(_onLoadMoreCommand, value))
                    return;

                _onLoadMoreCommand = value;
                RaisePropertyChanged(nameof(OnLoadMoreCommand));
            }
        }

        public DelegateCommand OnRefreshCommand
        {
            get { return _onRefreshCommand; }
            set
            {
                if (Equals(_onRefreshCommand, value))
                    return;

                _onRefreshCommand = value;
                RaisePropertyChanged(nameof(OnRefreshCommand));
            }
        }
        #endregion

        #region Constructors
        public HistoryPageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to History Page");

            // HistoryDetailsPage reads only the agreement, so one is built from the row.
            OnUserAgreementsHistoryDetailsCommand = new DelegateCommand<AgreementHistoryGetResponse>(async (history) =>
            {
                // A second tap while navigation is running is ignored. IsBusy drops again once
                // NavigateAsync completes.
                if (IsBusy)
                    return;

                IsBusy = true;
                // Only the row's AgreementId and Name are copied into the new agreement.
                await NavigationService.NavigateAsync(NavigationConstants.HistoryDetails, new NavigationParameters
                {
                    {NavigationDataConstants.Agreement, new AgreementGetResponse { Id = history.AgreementId, Name = history.Name } }
                });
                IsBusy = false;
            });

            OnLoadMoreCommand = new DelegateCommand(async () =>
            {
                // Skipped while a load or navigation holds IsBusy, or once the last page came back
                // short.
                if (IsBusy || !LoadMoreEnable)
                    return;

                IsBusy = true;
                // With loadMore true the current rows stay and the next page is appended.
                // _pageNumber is not reset.
                await RunSafe(LoadHistory(loadMore: true));
                IsBusy = false;
            });

            OnRefreshCommand = new DelegateCommand(async () =>
            {
                // Resetting first makes the request ask for page 1. Refresh neither checks nor
                // sets IsBusy.
                _pageNumber = 1;
                await RunSafe(LoadHistory());
            });
        }
        #endregion

        #region Methods
        private async Task LoadHistory(bool loadMore = false)
        {
            try
            {
                // The page size of 20 here has to agree with the 20 in the LoadMoreEnable check
                // below.
                var historyResponse = await _apiManager.GetUserAgreementsHistory(_pageNumber, 20);
                var response = await historyResponse.Content.ReadAsStringAsync();

                if (historyResponse.IsSuccessStatusCode)
                {
                    // The JSON is parsed on a worker thread, and the collection is updated after
                    // the await.
                    var historyList = await Task.Run(() => JsonConvert.DeserializeObject<List<AgreementHistoryGetResponse>>(response));

                    if (loadMore)
                    {
                        foreach (var history in historyList)
                            Data.Add(history);
                    }
                    else
                    {
                        // A full load swaps in a new collection rather than clearing the old one,
                        // so bindings receive a new instance.
                        Data = new ObservableCollection<AgreementHistoryGetResponse>(historyList);
                    }
                    DataCopy = Data;

                    // An empty page repeats the same page number on the next load-more.
                    if (historyList.Count > 0)
                        _pageNumber++;

                    // A page of 20 rows keeps load-more on and advances to page 2, while 7 rows
                    // turn it off. If the last page is exactly 20 rows, the next request returns 0
                    // rows, keeps the page number and turns load-more off.
                    LoadMoreEnable = historyList.Count >= 20;
                }
                else
                {
                    // On failure Data, the page number and LoadMoreEnable stay as they were.
                    AcrPageDialog.Toast(AppResources.UserAgreementsHistoryLoadError, TimeSpan.FromSeconds(3));
                }

                // This also runs after a failed request, so a failed first load leaves HasNoData
                // true when Data is null or empty.
                HasNoData = Data == null || Data.Count < 1;
            }
            catch (Exception e)
            {
                // Errors from the request or the parsing are reported to Crashes and go no
                // further. Data stays as it was before the failure.
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// The history route takes no order, so the sort sheet reorders the loaded rows: by date the
        /// last changed first, by status or name ascending.
        /// </summary>
        public override async void OnToolBarItemSelected(string toolbarItem)
        {
            // Stops a second sort sheet from opening while one is on screen.
            if (IsAlertBusy)
                return;

            IsAlertBusy = true;

            // Cancel, dismissing the sheet, or any other result matches none of the options, and
            // the order stays as it is.
            string option = await PageDialogService.DisplayActionSheetAsync(null, AppResources.CancelAlertTitle, null,
                AppResources.AgreementListSortByDate, AppResources.AgreementListSortByStatus, AppResources.AgreementListSortByName);

            // Each sort builds a new ordered collection. A later load-more appends to it, so newly
            // loaded rows arrive at the end in server order.
            if (option == AppResources.AgreementListSortByDate)
                Data = new ObservableCollection<AgreementHistoryGetResponse>(Data.OrderByDescending(h => h.LastModifiedDate));
            else if (option == AppResources.AgreementListSortByStatus)
                Data = new ObservableCollection<AgreementHistoryGetResponse>(Data.OrderBy(h => h.Status));
            else if (option == AppResources.AgreementListSortByName)
                Data = new ObservableCollection<AgreementHistoryGetResponse>(Data.OrderBy(h => h.Name));

            DataCopy = Data;
            IsAlertBusy = false;
        }
        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        // Coming back to the home tabs (after an agreement changed) reloads from the first page.
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Execute starts the async refresh without awaiting it, so this method returns before
            // the first page arrives.
            OnRefreshCommand.Execute();
        }
        #endregion
    }
}

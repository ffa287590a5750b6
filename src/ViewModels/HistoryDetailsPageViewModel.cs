/*
 * Shows the paged history log of a single agreement that is received through navigation.
 * OnNavigatedTo stores the "Agreement" parameter, resets paging to page 1 and runs the first load.
 * OnLoadMoreCommand then fetches the following pages and appends them. Each request asks for 20
 * entries on page _pageNumber, and a page with fewer than 20 entries disables further loading.
 * IsBusy is set by both paths, and the load-more command checks it so it does not start while a
 * load is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Extensions;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    public class HistoryDetailsPageViewModel : BaseListViewModel<HistoryLogDetailsGetResponse>, INavigatedAware
    {
        #region Properties

        /// <summary>
        /// Holds the next page to request, counting from 1. It advances only after a non-empty page
        /// arrives and is reset to 1 on every navigation to this page.
        /// </summary>
        public int _pageNumber = 1;

        private AgreementHistoryGetResponse _historyLog;

        public AgreementHistoryGetResponse HistoryLog
        {
            get => _historyLog;
            set
            {
                if (Equals(_historyLog, value))
                    return;
                _historyLog = value;
                RaisePropertyChanged(nameof(HistoryLog));
            }
        }

        private HistoryLogDetailsGetResponse _historyLogDetails;
        public HistoryLogDetailsGetResponse HistoryLogDetails
        {
            get => _historyLogDetails;
            set
            {
                if (Equals(_historyLogDetails, value))
                    return;
                _historyLogDetails = value;
                RaisePropertyChanged(nameof(HistoryLogDetails));
            }
        }

        private ObservableCollection<HistoryLogDetailsGetResponse> _historyLogDetailsList =
            new ObservableCollection<HistoryLogDetailsGetResponse>();
        public ObservableCollection<HistoryLogDetailsGetResponse>  HistoryLogDetailsList
        {
            get => _historyLogDetailsList;
            set
            {
                if (Equals(HistoryLogDetailsList, value))
                    return;
                _historyLogDetailsList = value;
                RaisePropertyChanged(nameof(HistoryLogDetailsList));
            }
        }

        private ObservableCollection<Member>  _historyLogMembersList =
            new ObservableCollection<Member>();
        public ObservableCollection<Member> HistoryLogMembersList
        {
            get => _historyLogMembersList;
            set
            {
                if (Equals(HistoryLogMembersList, value))
                    return;
                _historyLogMembersList = value;
                RaisePropertyChanged(nameof(HistoryLogMembersList));
            }
        }


        private DelegateCommand _onLoadMoreCommand;
        public DelegateCommand OnLoadMoreCommand
        {
            get => _onLoadMoreCommand;
            set
            {
                if (Equals(_onLoadMoreCommand, value))
                    return;
                _onLoadMoreCommand = value;
                RaisePropertyChanged(nameof(OnLoadMoreCommand));
            }
        }

        /// <summary>
        /// Starts true so a load-more attempt is allowed before any page has been evaluated.
        /// </summary>
        private bool _loadMoreEnable = true;
        public bool LoadMoreEnable
        {
            get => _loadMoreEnable;
            set
            {
                if (_loadMoreEnable == value)
                    return;
                _loadMoreEnable = value;
                RaisePropertyChanged(nameof(LoadMoreEnable));
            }
        }

        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set
            {
                if (Equals(_agreement, value))
                    return;
                _agreement = value;
                RaisePropertyChanged(nameof(Agreement));
            }
        }

        /// <summary>
        /// Private, and only executed from OnNavigatedTo.
        /// </summary>
        private DelegateCommand _onLoadHistoryLogDetailsCommand;
        private DelegateCommand OnLoadHistoryLogDetailsCommand
        {
            get => _onLoadHistoryLogDetailsCommand;
            set
            {
                if (Equals(_onLoadHistoryLogDetailsCommand, value))
                    return;
                _onLoadHistoryLogDetailsCommand = value;
                RaisePropertyChanged(nameof(OnLoadHistoryLogDetailsCommand));
            }
        }

        #endregion

        #region Constructors
        public HistoryDetailsPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to History Details Page");

            OnLoadHistoryLogDetailsCommand = new DelegateCommand(async () => { await RunSafe(LoadHistoryLogDetails()); });

            // Returns at once if a load is already marked busy, so repeated scroll triggers do not
            // send duplicate requests for the same page number. LoadHistoryLogDetails also clears
            // IsBusy itself before this lambda clears it again.
            OnLoadMoreCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                if (LoadMoreEnable)
                {
                    await LoadHistoryLogDetails(true);
                }

                IsBusy = false;
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requests page _pageNumber with a page size of 20 for Agreement.Id. If no agreement was
        /// received, accessing Id throws inside the try, and the exception is only reported to
        /// Crashes. A non-success status shows a three-second toast instead.
        /// </summary>
        private async Task LoadHistoryLogDetails(bool loadMore = false)
        {
            try
            {
                IsBusy = true;
                HttpResponseMessage userAgreementsHistoryLogDetailsResponse =
                    await _apiManager.GetAgreementHistoryLogs(Agreement.Id, _pageNumber, 20);

                string response = await userAgreementsHistoryLogDetailsResponse.Content.ReadAsStringAsync();

                if (userAgreementsHistoryLogDetailsResponse.IsSuccessStatusCode)
                {
                    List<HistoryLogDetailsGetResponse> historyLogDetailsGetResult =
                        await Task.Run(() =>
                            JsonConvert.DeserializeObject<List<HistoryLogDetailsGetResponse>>(response));

                    ObservableCollection<HistoryLogDetailsGetResponse> tempHistoryLogDetailsList =
                        new ObservableCollection<HistoryLogDetailsGetResponse>(historyLogDetailsGetResult);

                    if (tempHistoryLogDetailsList != null && tempHistoryLogDetailsList.Count > 0)
                    {
                        // HistoryLogDetails holds the first entry of the most recently fetched
                        // page, not of the whole accumulated list.
                        HistoryLogDetails = tempHistoryLogDetailsList[0];
                    }
                    
                    if (tempHistoryLogDetailsList != null && tempHistoryLogDetailsList.Count > 0)
                    {
                        // On load-more, items are added one by one to the existing collection so
                        // the bound list keeps what it already shows. On a first load, the
                        // collection is replaced, which raises a property change.
                        if (loadMore)
                        {
                            foreach (HistoryLogDetailsGetResponse tempHistoryLogDetails in tempHistoryLogDetailsList)
                            {
                                HistoryLogDetailsList.Add(tempHistoryLogDetails);
                            }

                            // Assigns the base class's Data reference to DataCopy. This happens
                            // only on the load-more path.
                            DataCopy = Data;
                        }
                        else
                        {
                            HistoryLogDetailsList =
                                new ObservableCollection<HistoryLogDetailsGetResponse>(tempHistoryLogDetailsList);
                        }

                        // Advances only after a non-empty page. For example, after pages 1 and 2
                        // each return entries, the next request uses page 3. An empty page leaves
                        // the number unchanged.
                        _pageNumber++;
                    }

                    // A full page of 20 keeps loading enabled. A page of 7, or an empty page,
                    // disables it.
                    LoadMoreEnable = tempHistoryLogDetailsList != null && !(tempHistoryLogDetailsList.Count < 20);

                    IsBusy = false;
                    // Returns early on success, so the toast below appears only for a non-success
                    // status code.
                    return;
                }

                AcrPageDialog.Toast(AppResources.UserAgreementsHistoryLoadError, TimeSpan.FromSeconds(3));
            }
            catch (Exception e)
            {
                // Network and parsing failures are reported and swallowed. Execution continues to
                // the line below, so IsBusy is still cleared.
                Crashes.TrackError(e);
            }

            IsBusy = false;
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// If the "Agreement" key is missing, the previously stored agreement stays in use.
        /// Resetting the page number before loading makes each visit start from page 1 and replace
        /// the list rather than append to it.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }

            _pageNumber = 1;

            if (OnLoadHistoryLogDetailsCommand.CanExecute())
            {
                OnLoadHistoryLogDetailsCommand.Execute();
            }
        }
        #endregion
    }
}

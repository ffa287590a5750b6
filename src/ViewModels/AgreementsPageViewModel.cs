/*
 * Runs the agreements list screen: it loads the user's agreements from the API a page at a time,
 * and it handles search, sort, refresh, load-more, duplicate, favorite, delete and navigation to
 * the detail pages. Every list change goes through OnRefreshCommand, which resets _pageNumber to 1
 * and runs OnLoadUserAgreementsCommand, which runs LoadAgreements. LoadAgreements then either
 * replaces or appends to Data and advances _pageNumber for the next load-more. Duplicate, favorite
 * and delete each call the API and then refresh. Two event-aggregator events raised elsewhere in
 * the app trigger the same refresh, and the push subscriptions made during loading keep the list's
 * topics registered.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using JalreVo.Helpers;
using JalreVo.Helpers.Events;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;
using System.Linq;
namespace JalreVo.ViewModels
{
public class AgreementsPageViewModel : BaseListViewModel<AgreementGetResponse>
    {

        #region variables

        /// <summary>
        /// Holds the page number that the next GetAgreements call will request. A refresh sets it
        /// back to 1, and each successful load increments it, so a refresh followed by one
        /// load-more requests page 1 and then page 2.
        /// </summary>
        public int _pageNumber = 1;

        private bool errorMessageVisibility;
        public bool ErrorMessageVisibility
        {
            get => errorMessageVisibility;
            set
            {
                // Returning early on an unchanged value stops bindings from receiving change
                // notifications when nothing has changed.
                if (errorMessageVisibility == value)
                    return;
                errorMessageVisibility = value;
                OnPropertyChanged();
            }
        }

        private string agreement;
        public string Agreement
        {
            get => agreement;
            set
            {
                // Uses an ordinal comparison, so values that differ only in case or culture still
                // count as a change.
                if (string.Equals(agreement, value, StringComparison.Ordinal))
                    return;
                agreement = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region get,post,delete

        /// <summary>
        /// Each command property below is assigned once in the constructor; the equality guard in
        /// the setter only suppresses repeat notifications.
        /// </summary>
        private DelegateCommand onLoadUserAgreementsCommand;
        public DelegateCommand OnLoadUserAgreementsCommand
        {
            get => onLoadUserAgreementsCommand;
            set
            {
                if (object.Equals(onLoadUserAgreementsCommand, value))
                    return;
                onLoadUserAgreementsCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<AgreementGetResponse> onAgreementDetailsCommand;
        public DelegateCommand<AgreementGetResponse> OnAgreementDetailsCommand
        {
            get => onAgreementDetailsCommand;
            set
            {
                if (object.Equals(onAgreementDetailsCommand, value))
                    return;
                onAgreementDetailsCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<AgreementGetResponse> onDeleteCommand;
        public DelegateCommand<AgreementGetResponse> OnDeleteCommand
        {
            get => onDeleteCommand;
            set
            {
                if (object.Equals(onDeleteCommand, value))
                    return;
                onDeleteCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<AgreementGetResponse> onFavoriteCommand;
        public DelegateCommand<AgreementGetResponse> OnFavoriteCommand
        {
            get => onFavoriteCommand;
            set
            {
                if (object.Equals(onFavoriteCommand, value))
                    return;
                onFavoriteCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<AgreementGetResponse> onDuplicateCommand;
        public DelegateCommand<AgreementGetResponse> OnDuplicateCommand
        {
            get => onDuplicateCommand;
            set
            {
                if (object.Equals(onDuplicateCommand, value))
                    return;
                onDuplicateCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<AgreementGetResponse> onUserAgreementsHistoryDetailsCommand;
        public DelegateCommand<AgreementGetResponse> OnUserAgreementsHistoryDetailsCommand
        {
            get => onUserAgreementsHistoryDetailsCommand;
            set
            {
                if (object.Equals(onUserAgreementsHistoryDetailsCommand, value))
                    return;
                onUserAgreementsHistoryDetailsCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand createAgreementCommand;
        public DelegateCommand CreateAgreementCommand
        {
            get => createAgreementCommand;
            set
            {
                if (object.Equals(createAgreementCommand, value))
                    return;
                createAgreementCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand onItemSelectedCommand;
        public DelegateCommand OnItemSelectedCommand
        {
            get => onItemSelectedCommand;
            set
            {
                if (object.Equals(onItemSelectedCommand, value))
                    return;
                onItemSelectedCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand onLoadMoreCommand;
        public DelegateCommand OnLoadMoreCommand
        {
            get => onLoadMoreCommand;
            set
            {
                if (object.Equals(onLoadMoreCommand, value))
                    return;
                onLoadMoreCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand onRefreshCommand;
        public DelegateCommand OnRefreshCommand
        {
            get => onRefreshCommand;
            set
            {
                if (object.Equals(onRefreshCommand, value))
                    return;
                onRefreshCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts true so that the first load-more is allowed. LoadAgreements clears it when a page
        /// returns fewer than 20 items.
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
                OnPropertyChanged();
            }
        }
        #endregion

        #region Services

        IFirebasePushNotification _firebasePushNotification;

        IEventAggregator _eventAggregator;

        #endregion
        public AgreementsPageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService,
            IFirebasePushNotification firebasePushNotification,
            IEventAggregator eventAggregator) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Agreements List Page");

            _firebasePushNotification = firebasePushNotification;

            _eventAggregator = eventAggregator;

            // Any publisher of this event can force a reload from page 1 without holding a
            // reference to this view model.
            _eventAggregator.GetEvent<UpdateAgreementsListEvent>().Subscribe(obj =>
            {
                if (OnRefreshCommand.CanExecute())
                    OnRefreshCommand.Execute();
            });
            // App publishes this one when an agreements push arrives while the app is open.
            _eventAggregator.GetEvent<UpdateAgreementDetailsEvent>().Subscribe(obj =>
            {
                if (OnRefreshCommand.CanExecute())
                    OnRefreshCommand.Execute();
            });

            CreateAgreementCommand = new DelegateCommand(async () =>
            {
                // Ignores taps while another operation holds IsBusy, and clears the flag and the
                // loading indicator after navigation returns.
                if (IsBusy) return;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                    AcrPageDialog.ShowLoading();
                });
                await NavigationService.NavigateAsync("CreateAgreementPage");
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                    AcrPageDialog.HideLoading();
                });
            });

            OnLoadUserAgreementsCommand = new DelegateCommand(async () =>
            {
                // Runs LoadAgreements through RunSafe rather than awaiting it directly.
                await RunSafe(LoadAgreements());
            });

            OnAgreementDetailsCommand = new DelegateCommand<AgreementGetResponse>(
                async (AgreementGetResponse agreement) =>
                {
                    // Same guard pattern as CreateAgreementCommand; the tapped item travels to the
                    // detail page under the "Agreement" navigation key.
                    if (IsBusy) return;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                        AcrPageDialog.ShowLoading();
                    });
                    await NavigationService.NavigateAsync(
                        "AgreementDetailsPage", new NavigationParameters
                        {
                            {"Agreement",agreement}
                        });
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                        AcrPageDialog.HideLoading();
                    });
                });

            OnDuplicateCommand = new DelegateCommand<AgreementGetResponse>(async (AgreementGetResponse agreement) =>
            {
                if (IsBusy) return;
                // Refreshes after the call whatever its result, so the list shows the server's
                // current state, including any new copy.
                await RunSafe(DuplicateAgreement(agreement), true);
                if (OnRefreshCommand.CanExecute())
                    OnRefreshCommand.Execute();
            });

            OnFavoriteCommand = new DelegateCommand<AgreementGetResponse>(async (AgreementGetResponse agreement) =>
            {
                if (IsBusy) return;
                // Refreshes afterwards so that the changed favorite flag shows in the list.
                await RunSafe(FavoriteAgreement(agreement), true);
                if (OnRefreshCommand.CanExecute())
                    OnRefreshCommand.Execute();
            });

            OnDeleteCommand = new DelegateCommand<AgreementGetResponse>(async (AgreementGetResponse agreement) =>
            {
                if (IsBusy) return;
                // Stops here if the user picks the No button, so nothing is sent to the server.
                if (!await PageDialogService.DisplayAlertAsync(AppResources.ContextActionDelete, AppResources.DeleteAgreementConfirmation, AppResources.YesButton, AppResources.NoButton))
                    return;
                await RunSafe(DeleteAgreement(agreement), true);
                if (OnRefreshCommand.CanExecute())
                    OnRefreshCommand.Execute();
            });

            OnUserAgreementsHistoryDetailsCommand = new DelegateCommand<AgreementGetResponse>(
                async (AgreementGetResponse agreement) =>
                {
                    // Opens the history page with the same "Agreement" parameter key that the
                    // details page uses.
                    if (IsBusy) return;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                        AcrPageDialog.ShowLoading();
                    });
                    await NavigationService.NavigateAsync(
                        "HistoryDetailsPage", new NavigationParameters
                        {
                            {"Agreement",agreement}
                        });
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                        AcrPageDialog.HideLoading();
                    });
                });


            OnLoadMoreCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                // The IsBusy guard stops a second load-more from starting while a page is still
                // being fetched, as can happen when the list end is reached repeatedly.
                IsBusy = true;

                // Once a short page has been seen, further load-more requests do nothing until a
                // refresh loads a full page again.
                if (LoadMoreEnable)
                    await LoadAgreements(true);

                IsBusy = false;

            });

            OnRefreshCommand = new DelegateCommand(() =>
            {
                // Setting the page back to 1 before loading makes LoadAgreements request the first
                // page with loadMore false, so Data is replaced rather than appended to.
                _pageNumber = 1;
                if (OnLoadUserAgreementsCommand.CanExecute())
                    OnLoadUserAgreementsCommand.Execute();
            });
        }

        private async Task DuplicateAgreement(AgreementGetResponse agreement)
        {
            // Only a toast reports the outcome; the caller refreshes the list afterwards in both
            // cases.
            var agreementResponse = await _apiManager.PostDuplicateAgreement(agreement.Id);
            var responseValue = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                AcrPageDialog.Toast(AppResources.AgreementDuplicated, TimeSpan.FromSeconds(3));
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDuplicateError, TimeSpan.FromSeconds(3));
            }
        }
        private async Task FavoriteAgreement(AgreementGetResponse agreement)
        {
            // Sends the opposite of the item's current flag, so an item with IsFavorite true is
            // posted as false and one with false as true.
            var agreementResponse = await _apiManager.PostFavoriteAgreement(agreement.Id, !agreement.IsFavorite);
            var responseValue = await agreementResponse.Content.ReadAsStringAsync();

            if (!agreementResponse.IsSuccessStatusCode)
                AcrPageDialog.Toast(AppResources.AgreementFavoriteError, TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Delete is reached only after the user confirms in OnDeleteCommand; success and failure
        /// each show their own toast.
        /// </summary>
        private async Task DeleteAgreement(AgreementGetResponse agreement)
        {
            var agreementResponse = await _apiManager.DeleteAgreement(agreement.Id);
            var responseValue = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                AcrPageDialog.Toast(AppResources.AgreementDeleted, TimeSpan.FromSeconds(3));

            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDeleteError, TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// With loadMore false the fetched page replaces Data; with loadMore true it is appended to
        /// Data. In both cases every loaded agreement gets its own push topic subscription.
        /// </summary>
        private async Task LoadAgreements(bool loadMore = false)
        {
            try
            {
                //Subscribe for All user Agreements topic to receive agreement removed  notification
                _firebasePushNotification.Subscribe("user_" + Settings.UserId);

                // Passes the current sort field, direction and search text, so the page number
                // only makes sense together with the ordering and filter that were in effect when
                // page 1 was loaded.
                var agreementsResponse = await _apiManager.GetAgreements(OrderField, OrderDirection, SearchText,_pageNumber);
                var response = await agreementsResponse.Content.ReadAsStringAsync();

                if (agreementsResponse.IsSuccessStatusCode)
                {
                    // Deserialization runs through Task.Run so that a large response body is
                    // parsed on a pool thread.
                    var res = await Task.Run(() => JsonConvert.DeserializeObject<List<AgreementGetResponse>>(response));
                    var agreements = new ObservableCollection<AgreementGetResponse>(res);
                    if (agreements != null && agreements.Count > 0)
                    {
                        // Appends in place to the existing collection, so bound list views receive
                        // add notifications instead of a new source.
                        if (loadMore)
                        {
                            foreach (var agreement in agreements)
                            {
                                //Subscribe for all user agreement ids to receive any notification about their status
                                _firebasePushNotification.Subscribe("agreement_" + agreement.Id);
                                Data.Add(agreement);
                            }

                            DataCopy = Data;
                        }
                        else
                        {
                            // A new collection is assigned for a fresh load, so the previous pages
                            // are discarded.
                            Data = new ObservableCollection<AgreementGetResponse>(agreements);
                            DataCopy = Data;
                            foreach (var agreement in Data)
                            {
                                //Subscribe for all user agreement ids to receive any notification about their status
                                _firebasePushNotification.Subscribe("agreement_" + agreement.Id);
                            }
                        }
                    }
                    else
                    {
                        // An empty page during load-more keeps the items already shown, while an
                        // empty first page clears the list.
                        if (!loadMore)
                        {
                            Data = new ObservableCollection<AgreementGetResponse>();
                            DataCopy = Data;
                        }
                    }

                    // Uses 20 as the page size: a full page of 20 keeps load-more enabled, and a
                    // page of 12, for example, disables it because no further page is expected.
                    if (agreements is null || agreements.Count < 20)
                        LoadMoreEnable = false;
                    else
                        LoadMoreEnable = true;

                    HasNoData = Data == null || Data.Count < 1;
                    // Only a successful response advances the page, so after a failed load-more
                    // the next attempt asks for the same page again.
                    _pageNumber++;
                }
                else
                {
                    // On a failed request, HasNoData reflects whatever Data already holds, so a
                    // list loaded earlier stays visible behind the error toast.
                    HasNoData = Data == null || Data.Count < 1;
                    AcrPageDialog.Toast(AppResources.AgreementLoadError, TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported to crash tracking and swallowed, so callers such as
                // OnLoadMoreCommand always go on to clear IsBusy.
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Changing the search text invalidates the loaded pages, so the refresh reloads from page
        /// 1 with the new filter.
        /// </summary>
        public override void FilterData(string filteredText)
        {
            SearchText = filteredText;
            OnRefreshCommand.Execute();
        }

        public async override void OnToolBarItemSelected(string toolbarItem)
        {
            // IsAlertBusy stops a second action sheet from opening while one is already showing.
            if (IsAlertBusy)
                return;
            IsAlertBusy = true;

            string option = await PageDialogService.DisplayActionSheetAsync(
                title: null,
                cancel: AppResources.CancelAlertTitle,
                destruction: null,
                AppResources.AgreementListSortByDate,
                AppResources.AgreementListSortByStatus,
                AppResources.AgreementListSortByName);

            // When the sheet returns null, nothing is reloaded and the flag is released.
            if (option == null)
            {
                IsAlertBusy = false;
                return;
            }

            // The chosen text is matched against the same resource strings that were shown. Date
            // uses direction 0, while Status and Name use 1.
            if (option.Equals(AppResources.AgreementListSortByDate))
            {
                OrderField = "Date";
                OrderDirection = 0;
            }
            else if (option.Equals(AppResources.AgreementListSortByStatus))
            {
                OrderField = "Status";
                OrderDirection = 1;
            }
            else if (option.Equals(AppResources.AgreementListSortByName))
            {
                OrderField = "Name";
                OrderDirection = 1;
            }

            // Any option that matches none of the three sort texts still reaches this refresh,
            // which reloads page 1 with the current ordering unchanged.
            OnRefreshCommand.Execute();

            IsAlertBusy = false;
        }
    }
}

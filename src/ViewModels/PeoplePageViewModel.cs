/*
 * Shows the user's contacts as a paged, searchable and sortable list, appending further pages as
 * the user scrolls. LoadContacts does all fetching: a normal load replaces Data and DataCopy,
 * while a load-more call appends to them, and _pageNumber together with LoadMoreEnable track where
 * the next page starts and whether one should be requested. Refresh, search, sorting, arriving on
 * the page and UpdatePeopleListEvent all funnel into OnRefreshCommand, which resets paging to page
 * 1 before loading. Tapping a contact or the add button navigates away, with IsBusy blocking
 * repeat taps while the navigation runs.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.Helpers.Events;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace JalreVo.ViewModels
{
    public class PeoplePageViewModel : BaseListViewModel<UserContactGetRequest>, INavigatedAware
    {
        #region Members
        private string _contact;
        private DelegateCommand _onAddContactCommand;
        private DelegateCommand _onLoadUserContactsCommand;
        private DelegateCommand<UserContactGetRequest> _onUserContactDetailsCommand;
        private DelegateCommand<string> _toolbarContactItemCommand;
        private DelegateCommand _onLoadMoreCommand;
        private DelegateCommand _onRefreshCommand;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Turned off when a fetch returns fewer than 20 contacts, which stops OnLoadMoreCommand
        /// from requesting further pages until a later fetch returns 20 or more.
        /// </summary>
        private bool _loadMoreEnable = true;
        #endregion

        #region Properties

        public string Contact
        {
            get { return _contact; }
            set
            {
                if (string.Equals(_contact, value, StringComparison.Ordinal))
                    return;

                _contact = value;
                RaisePropertyChanged(nameof(Contact));
            }
        }

        public DelegateCommand OnAddContactCommand
        {
            get { return _onAddContactCommand; }
            set
            {
                if (Equals(_onAddContactCommand, value))
                    return;

                _onAddContactCommand = value;
                RaisePropertyChanged(nameof(OnAddContactCommand));
            }
        }

        public DelegateCommand OnLoadUserContactsCommand
        {
            get { return _onLoadUserContactsCommand; }
            set
            {
                if (Equals(_onLoadUserContactsCommand, value))
                    return;

                _onLoadUserContactsCommand = value;
                RaisePropertyChanged(nameof(OnLoadUserContactsCommand));
            }
        }
        public DelegateCommand<UserContactGetRequest> OnUserContactDetailsCommand
        {
            get { return _onUserContactDetailsCommand; }
            set
            {
                if (Equals(OnUserContactDetailsCommand, value))
                    return;

                _onUserContactDetailsCommand = value;
                RaisePropertyChanged(nameof(OnUserContactDetailsCommand));
            }
        }

        public DelegateCommand<string> ToolbarContactItemCommand
        {
            get { return _toolbarContactItemCommand; }
            set
            {
                if (Equals(ToolbarContactItemCommand, value))
                    return;

                _toolbarContactItemCommand = value;
                RaisePropertyChanged(nameof(ToolbarContactItemCommand));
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

        /// <summary>
        /// Number of the next page to request: reset to 1 by refresh and advanced only after a
        /// fetch that returned at least one contact.
        /// </summary>
        public int _pageNumber = 1;

        #region Constructor
        public PeoplePageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService,
            IEventAggregator eventAggregator) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {

            Analytics.TrackEvent("User Navigated to Contact List Page");

            _eventAggregator = eventAggregator;

            // Other parts of the app publish UpdatePeopleListEvent to have this list reloaded from
            // page one; the handler reads OnRefreshCommand only when the event fires, so
            // subscribing before the command is assigned works.
            _eventAggregator.GetEvent<UpdatePeopleListEvent>().Subscribe(_ =>
            {
                if (OnRefreshCommand.CanExecute())
                {
                    OnRefreshCommand.Execute();
                }
            });

            OnAddContactCommand = new DelegateCommand(AddContact);
            OnUserContactDetailsCommand = new DelegateCommand<UserContactGetRequest>(ContactDetails);
            ToolbarContactItemCommand = new DelegateCommand<string>(OnToolBarItemSelected);
            // Initial and refresh loads go through RunSafe, while load-more calls LoadContacts
            // directly; LoadContacts catches its own exceptions either way.
            OnLoadUserContactsCommand = new DelegateCommand(async () =>
                await RunSafe(LoadContacts()));

            OnLoadMoreCommand = new DelegateCommand(async () =>
            {

                // A load already marked busy makes this a no-op, and when the last page came back
                // short no request is made even though IsBusy is still toggled.
                if (IsBusy)
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });

                if (LoadMoreEnable)
                {
                    await LoadContacts(loadMore: true);
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });

            OnRefreshCommand = new DelegateCommand(() =>
            {
                // Refresh always restarts from page 1 so the next load replaces the list instead
                // of appending to it.
                _pageNumber = 1;
                if (OnLoadUserContactsCommand.CanExecute())
                {
                    OnLoadUserContactsCommand.Execute();
                }
            });

            // Loads the first page as soon as the view model is built; this has to come after
            // OnLoadUserContactsCommand is assigned.
            if (OnLoadUserContactsCommand.CanExecute())
            {
                OnLoadUserContactsCommand.Execute();
            }
        }
        #endregion

        #region Events

        private async void ContactDetails(UserContactGetRequest contact)
        {
            // Drops repeat taps while a previous navigation from this page is still running.
            if (IsBusy)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            var navigationParams = new NavigationParameters
            {
                {"UserContactProfile", contact }
            };

            await NavigationService.NavigateAsync("UserContactProfilePage", navigationParams);

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        private async Task LoadContacts(bool loadMore = false)
        {
            try
            {
                // Sort field, sort direction, search text and page number all come from current
                // state, so callers set those before starting a load.
                var contactsResponse = await _apiManager.GetUserContacts(OrderField, OrderDirection, SearchText, _pageNumber);

                var response = await contactsResponse.Content.ReadAsStringAsync();

                if (contactsResponse.IsSuccessStatusCode)
                {
                    // Deserialising runs off the calling thread. A body of "null" gives a null
                    // list, and the collection constructor below then throws; the catch reports
                    // that.
                    var contactList = await Task.Run(() => JsonConvert.DeserializeObject<List<UserContactGetRequest>>(response));

                    ObservableCollection<UserContactGetRequest> contactListObservable = new ObservableCollection<UserContactGetRequest>(contactList);

                    if (contactListObservable != null && contactListObservable.Count > 0)
                    {
                        // Load-more appends to the existing collection in place and points
                        // DataCopy at that same instance; a fresh load replaces both with one new
                        // shared collection.
                        if (loadMore)
                        {
                            foreach (var item in contactListObservable)
                                Data.Add(item);

                            DataCopy = Data;
                        }
                        else
                        {
                            DataCopy = Data = new ObservableCollection<UserContactGetRequest>(contactListObservable);
                        }

                        // For example, page 1 returning 20 contacts moves the counter to 2 and
                        // keeps load-more on; page 2 returning 7 appends them, moves it to 3 and
                        // turns LoadMoreEnable off below.
                        _pageNumber++;
                    }
                    else if (!loadMore)
                    {
                        // An empty first page clears the list, while an empty load-more page
                        // leaves the current rows as they are.
                        DataCopy = Data = new ObservableCollection<UserContactGetRequest>();
                    }

                    // A page of 20 or more means there may be another page to fetch.
                    LoadMoreEnable = contactListObservable != null && contactListObservable.Count >= 20;
                    HasNoData = (Data == null || Data.Count < 1);
                }
                else
                {
                    // On an error status the current rows are kept and only the empty-state flag
                    // is recomputed before the toast.
                    HasNoData = (Data == null || Data.Count < 1);
                    AcrPageDialog.Toast(AppResources.LoadContactError, TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception )
            {
                // Any failure, including a null body, keeps the rows already shown and reports the
                // load error.
                HasNoData = (Data == null || Data.Count < 1);
                AcrPageDialog.Toast(AppResources.LoadContactError, TimeSpan.FromSeconds(3));
            }
        }

        private async void AddContact()
        {

            if (IsBusy)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
                AcrPageDialog.ShowLoading();
            });

            await NavigationService.NavigateAsync("CreateContactPage");

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                AcrPageDialog.HideLoading();
            });
        }

        public override void FilterData(string filteredText)
        {
            // Going through refresh sends the new search from page 1, replacing the rows instead
            // of appending.
            SearchText = filteredText;
            OnRefreshCommand.Execute();
        }

        public override async void OnToolBarItemSelected(string toolbarItem)
        {
            // Stops a second action sheet from opening while one is already shown.
            if (IsAlertBusy)
                return;

            IsAlertBusy = true;

            string sortType = await PageDialogService.DisplayActionSheetAsync(null, AppResources.CancelAlertTitle, null, AppResources.PeopleListSortByName, AppResources.PeopleListSortByOrganization);

            switch (sortType)
            {
                // A null result leaves the order unchanged and skips the reload; any other text
                // matching neither option also keeps the order but still falls through to the
                // refresh below.
                case null:
                    IsAlertBusy = false;
                    return;
                case var _ when sortType.Equals(AppResources.PeopleListSortByName):
                    OrderField = "Name";
                    OrderDirection = 1;
                    break;
                case var _ when sortType.Equals(AppResources.PeopleListSortByOrganization):
                    OrderField = "Organization";
                    OrderDirection = 1;
                    break;
            }

            // Reloads from page 1 so the list is fetched again in the chosen order.
            OnRefreshCommand.Execute();
            IsAlertBusy = false;
        }
        #endregion

        #region Event Overrides

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_pageNumber > 1)
                _pageNumber--;

            // Every arrival on this page reloads the list from the first page.
            if (OnRefreshCommand.CanExecute())
                OnRefreshCommand.Execute();
        }
        #endregion
    }
}

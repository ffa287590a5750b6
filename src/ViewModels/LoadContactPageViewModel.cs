/*
 * Loads the signed-in user's contacts one page at a time and lets the user invite one of them to
 * an agreement. The constructor sets up the commands and runs the first load at once. Load-more
 * adds the next page to the list. Refresh, search and sort set the page counter back to 1 and
 * replace the list. Adding a contact stores it in SelectedContact and asks for confirmation. The
 * save command then posts the invite, using the Agreement passed in by navigation. IsBusy makes
 * the load, load-more, add and save commands skip their work while another action is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;
using JalreVo.Models;

namespace JalreVo.ViewModels
{
    public class LoadContactPageViewModel : BaseListViewModel<UserContactGetRequest>, INavigatedAware
    {
        /// <summary>
        /// The page number sent with the next contacts request. LoadContacts advances it only after
        /// a page that contained items, and refresh sets it back to 1.
        /// </summary>
        public int _pageNumber = 1;

        public LoadContactPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Add Contact to Agreement Page");

            // The add command is ignored while busy, so a second tap cannot open another
            // confirmation during a load or save.
            OnAddContactCommand = new DelegateCommand<UserContactGetRequest>(async contact =>
            {
                if (IsBusy)
                {
                    return;
                }

                await AddContact(contact);
            });

            ToolbarLocalItemCommand = new DelegateCommand<string>(OnToolBarItemSelected);

            OnLoadUserContactsCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                await RunSafe(LoadContacts());
            });

            OnSaveMemberCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                await RunSafe(SaveMember());
            });

            // Load-more marks the view model busy around the fetch. While it is set, further
            // load-more, load and add commands return early instead of requesting a page at the
            // same time.
            OnLoadMoreCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                Device.BeginInvokeOnMainThread(() => { IsBusy = true; });

                // Stays false once a page came back short, so scrolling past the end sends no more
                // requests.
                if (LoadMoreEnable)
                    await LoadContacts(true);

                Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
            });

            OnRefreshCommand = new DelegateCommand(() =>
            {
                // Going back to page 1 is needed because the load command calls LoadContacts
                // without the load-more flag. That call replaces Data, so it must start from the
                // first page.
                _pageNumber = 1;
                if (OnLoadUserContactsCommand.CanExecute())
                    OnLoadUserContactsCommand.Execute();
            });

            // Runs the first load during construction. It needs no Agreement, so it does not wait
            // for OnNavigatedTo.
            if (OnLoadUserContactsCommand.CanExecute())
                OnLoadUserContactsCommand.Execute();
        }

        private AgreementGetResponse _agreement;

        /// <summary>
        /// Set from the navigation parameter in OnNavigatedTo. SaveMember reads its Id when posting
        /// the invite.
        /// </summary>
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set
            {
                if (Equals(_agreement, value))
                    return;
                _agreement = value;
                OnPropertyChanged();
            }
        }

        private string _contact;

        public string Contact
        {
            get => _contact;
            set
            {
                // The comparison is ordinal, so values that differ only in letter case still count
                // as a change and raise the notification.
                if (string.Equals(_contact, value, StringComparison.Ordinal))
                    return;
                _contact = value;
                OnPropertyChanged();
            }
        }

        private UserContactGetRequest _selectedContact;

        /// <summary>
        /// Set by AddContact before the confirmation prompt. SaveMember reads its Username,
        /// Firstname and Surname, so it must hold the confirmed contact when the save runs.
        /// </summary>
        public UserContactGetRequest SelectedContact
        {
            get => _selectedContact;
            set
            {
                if (Equals(_selectedContact, value))
                    return;
                _selectedContact = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<string> _toolbarLocalItemCommand;

        public DelegateCommand<string> ToolbarLocalItemCommand
        {
            get => _toolbarLocalItemCommand;
            set
            {
                if (Equals(ToolbarLocalItemCommand, value))
                    return;
                _toolbarLocalItemCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<UserContactGetRequest> _onAddContactCommand;

        public DelegateCommand<UserContactGetRequest> OnAddContactCommand
        {
            get => _onAddContactCommand;
            set
            {
                if (Equals(OnAddContactCommand, value))
                    return;
                _onAddContactCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _onUserContactDetailsCommand;

        public DelegateCommand OnUserContactDetailsCommand
        {
            get => _onUserContactDetailsCommand;
            set
            {
                if (Equals(_onUserContactDetailsCommand, value))
                    return;
                _onUserContactDetailsCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _onLoadUserContactsCommand;

        public DelegateCommand OnLoadUserContactsCommand
        {
            get => _onLoadUserContactsCommand;
            set
            {
                if (Equals(_onLoadUserContactsCommand, value))
                    return;
                _onLoadUserContactsCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _onSaveMemberCommand;

        public DelegateCommand OnSaveMemberCommand
        {
            get => _onSaveMemberCommand;
            set
            {
                if (Equals(_onSaveMemberCommand, value))
                    return;
                _onSaveMemberCommand = value;
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        private DelegateCommand _onRefreshCommand;

        public DelegateCommand OnRefreshCommand
        {
            get => _onRefreshCommand;
            set
            {
                if (Equals(_onRefreshCommand, value))
                    return;
                _onRefreshCommand = value;
                OnPropertyChanged();
            }
        }

        private bool _loadMoreEnable = true;

        /// <summary>
        /// Starts true so the first load-more can run. LoadContacts sets it after every successful
        /// response.
        /// </summary>
        public bool LoadMoreEnable
        {
            get => _loadMoreEnable;
            set
            {
                if (_loadMoreEnable == value)
                {
                    return;
                }

                _loadMoreEnable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Requests one page using the current sort field, direction, search text and page number.
        /// With loadMore the items are added to Data, otherwise Data is replaced. Example: page 1
        /// returns 20 items, so Data has 20, the page becomes 2 and LoadMoreEnable is true.
        /// Load-more then returns 7 items, so Data has 27, the page becomes 3 and LoadMoreEnable
        /// turns false.
        /// </summary>
        private async Task LoadContacts(bool loadMore = false)
        {
            try
            {
                var contactsResponse =
                    await _apiManager.GetUserContacts(OrderField, OrderDirection, SearchText, _pageNumber);
                // The body is read before the status is checked. It is only parsed on success.
                var response = await contactsResponse.Content.ReadAsStringAsync();

                if (contactsResponse.IsSuccessStatusCode)
                {
                    var result = await Task.Run(() =>
                        JsonConvert.DeserializeObject<List<UserContactGetRequest>>(
                            response));
                    // If the body is the JSON null, this constructor throws. The catch below takes
                    // it, and HasNoData ends up true.
                    var collection = new ObservableCollection<UserContactGetRequest>(result);
                    if (collection != null && collection.Count > 0)
                    {
                        if (loadMore)
                        {
                            foreach (var item in collection)
                            {
                                Data.Add(item);
                            }

                            // After adding items, DataCopy refers to the same collection instance
                            // as Data.
                            DataCopy = Data;
                        }
                        else
                        {
                            DataCopy = Data = new ObservableCollection<UserContactGetRequest>(collection);
                        }

                        // The counter moves on only when items arrived, so an empty page is asked
                        // for again next time.
                        _pageNumber++;
                    }
                    else if (!loadMore)
                    {
                        // An empty first page clears the list. An empty load-more page leaves the
                        // existing items in place.
                        DataCopy = Data = new ObservableCollection<UserContactGetRequest>();
                    }

                    // A page with fewer than 20 items is taken as the last one and turns load-more
                    // off.
                    LoadMoreEnable = collection != null && !(collection.Count < 20);

                    HasNoData = Data == null || Data.Count < 1;
                    // Returning here skips the final assignment below, so HasNoData reflects the
                    // actual list.
                    return;
                }
                else
                {
                    // After the toast, control falls through to the assignment below. HasNoData
                    // therefore ends true for an error status.
                    HasNoData = Data == null || Data.Count < 1;
                    AcrPageDialog.Toast(AppResources.LoadContactError, TimeSpan.FromSeconds(3));
                }

            }
            catch (Exception )
            {
            }

            // Reached after an error status or any exception from the request or parsing.
            HasNoData = true;

        }

        /// <summary>
        /// Builds the prompt by putting the contact's full name between two resource strings. Only
        /// an accepted prompt leads to the save command.
        /// </summary>
        private async Task AddContact(UserContactGetRequest contact)
        {
            SelectedContact = contact;

            var response = await PageDialogService.DisplayAlertAsync(AppResources.AddMemberAlertTitle, AppResources.AddMemberConfirmationPart1 + " " + contact.Fullname + " " + AppResources.AddMemberConfirmationPart2, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);
            
            if (response)
            {
                if (OnSaveMemberCommand.CanExecute())
                    OnSaveMemberCommand.Execute();
            }
        }

        /// <summary>
        /// Requires Agreement and SelectedContact to be set. After a success status it shows a
        /// toast, and after an error status it shows an alert. Both cases then navigate back.
        /// </summary>
        private async Task SaveMember()
        {
            if (IsBusy)
            {
                return;
            }

            var postResult = new UserInvitePostResponse();

            var userContactPostResponse =
                await _apiManager.PostUserInviteToAgreement(Agreement.Id, SelectedContact.Username, SelectedContact.Firstname, SelectedContact.Surname);
            var response = await userContactPostResponse.Content.ReadAsStringAsync();

            if (userContactPostResponse.IsSuccessStatusCode)
            {
                var result = await Task.Run(() =>
                    JsonConvert.DeserializeObject<UserInvitePostResponse>(
                        response));

                postResult = result;

                AcrPageDialog.Toast(AppResources.InviteSent, TimeSpan.FromSeconds(3));

                await NavigationService.GoBackAsync();
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.InviteError, AppResources.OkAlertButton);
                await NavigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Stores the search text and refreshes, so results start again from page 1 and replace the
        /// list.
        /// </summary>
        public override void FilterData(string filteredText)
        {
            SearchText = filteredText;
            OnRefreshCommand.Execute();
        }

        /// <summary>
        /// IsAlertBusy stops a second action sheet from opening while one is on screen. It is
        /// cleared on every path that ends normally.
        /// </summary>
        public override async void OnToolBarItemSelected(string toolbarItem)
        {
            if (IsAlertBusy)
            {
                return;
            }

            IsAlertBusy = true;

            var filterOptions = new[]
           {
                AppResources.PeopleListSortByName,
                AppResources.PeopleListSortByOrganization
            };

            var result = await PageDialogService.DisplayActionSheetAsync(null, AppResources.CancelAlertTitle, null,
                filterOptions);

            // A null result ends without reloading. Any other result that matches neither option
            // still triggers a refresh with the ordering unchanged.
            if (result == null)
            {
                IsAlertBusy = false;
                return;
            }

            if (result.Equals(AppResources.PeopleListSortByName))
            {
                OrderField = "Name";
                // Both sort choices use direction 1. Only the field differs.
                OrderDirection = 1;
            }
            else if (result.Equals(AppResources.PeopleListSortByOrganization))
            {
                OrderField = "Organization";
                OrderDirection = 1;
            }

            OnRefreshCommand.Execute();

            IsAlertBusy = false;
            
        }

        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// If the "Agreement" key is missing, the earlier value is kept. If the value is not an
        /// AgreementGetResponse, the as cast sets Agreement to null. IsBusy is cleared on each
        /// arrival.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }

            IsBusy = false;
        }
    }
}

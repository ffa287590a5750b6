/*
 * Drives the agreement canvas screen. It holds the agreement passed in by navigation, fetches the
 * agreement's full details from the API, and turns them into a tile list and a sized member list.
 * OnNavigatedTo stores the incoming parameters and then runs OnLoadAgreementDetailsCommand, which
 * calls LoadAgreementDetails. That method sets AgreementDetails, rebuilds AddOns through
 * LoadAddOns and sets HeightList. Tile and member taps open other pages and pass Agreement and
 * AgreementDetails along. Most handlers use IsBusy as a shared guard: they return early while it
 * is set and toggle it on the main thread around navigation or the publish request.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class AgreementCanvasPageViewModel : BaseViewModel, INavigatedAware, IInitialize
    {
        #region -- Private Fields --
        /// <summary>
        /// Button captions start from localized resources and are exposed through bindable
        /// properties so the view can change them.
        /// </summary>
        string draft = AppResources.DraftButton;
        string publish = AppResources.PublishButton;
        IAgreementItem lastTappedAgreementItem;
        AgreementGetResponse agreement;
        UserAgreementDetailsGetResponse agreementDetails;
        ObservableCollection<Addon> addOns;
        DelegateCommand<Addon> itemTappedCommand;
        DelegateCommand<Member> onMemberSelectedCommand;
        DelegateCommand onAddMemberCommand;
        DelegateCommand onPublishCommand;
        DelegateCommand onDraftCommand;
        DelegateCommand onLoadAgreementDetailsCommand;
        /// <summary>
        /// Pixel height for the members list, derived from the member count in
        /// LoadAgreementDetails.
        /// </summary>
        int heightList;
        #endregion

        #region -- Public Properties --
        public string Draft
        {
            get => draft;
            set
            {
                if (string.Equals(draft, value))
                    return;

                draft = value;
                RaisePropertyChanged(nameof(Draft));
            }
        }

        public string Publish
        {
            get => publish;
            set
            {
                if (string.Equals(publish, value))
                    return;

                publish = value;
                RaisePropertyChanged(nameof(Publish));
            }
        }

        public IAgreementItem LastTappedAgreementItem
        {
            get => lastTappedAgreementItem;
            set
            {
                if (Equals(lastTappedAgreementItem, value))
                    return;

                lastTappedAgreementItem = value;
                RaisePropertyChanged(nameof(LastTappedAgreementItem));
            }
        }

        public AgreementGetResponse Agreement
        {
            get => agreement;
            set
            {
                if (Equals(agreement, value))
                    return;

                agreement = value;
                RaisePropertyChanged(nameof(Agreement));
            }
        }

        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get => agreementDetails;
            set
            {
                if (Equals(agreementDetails, value))
                    return;

                agreementDetails = value;
                // IsMaxMemberCapacity is computed from AgreementDetails, so a change here is
                // announced for it as well as for this property.
                RaisePropertyChanged(nameof(IsMaxMemberCapacity));
                RaisePropertyChanged(nameof(AgreementDetails));
            }
        }

        public ObservableCollection<Addon> AddOns
        {
            get => addOns;
            set
            {
                if (Equals(AddOns, value))
                    return;

                addOns = value;
                RaisePropertyChanged(nameof(AddOns));
            }
        }

        public DelegateCommand<Addon> ItemTappedCommand
        {
            get => itemTappedCommand;
            set
            {
                if (Equals(ItemTappedCommand, value))
                    return;

                itemTappedCommand = value;
                RaisePropertyChanged(nameof(ItemTappedCommand));
            }
        }

        public DelegateCommand<Member> OnMemberSelectedCommand
        {
            get => onMemberSelectedCommand;
            set
            {
                if (Equals(OnMemberSelectedCommand, value))
                    return;

                onMemberSelectedCommand = value;
                RaisePropertyChanged(nameof(OnMemberSelectedCommand));
            }
        }

        public DelegateCommand OnAddMemberCommand
        {
            get => onAddMemberCommand;
            set
            {
                if (Equals(onAddMemberCommand, value))
                    return;

                onAddMemberCommand = value;
                RaisePropertyChanged(nameof(OnAddMemberCommand));
            }
        }

        public DelegateCommand OnPublishCommand
        {
            get => onPublishCommand;
            set
            {
                if (Equals(onPublishCommand, value))
                    return;

                onPublishCommand = value;
                RaisePropertyChanged(nameof(OnPublishCommand));
            }
        }

        public DelegateCommand OnDraftCommand
        {
            get => onDraftCommand;
            set
            {
                if (Equals(onDraftCommand, value))
                    return;

                onDraftCommand = value;
                RaisePropertyChanged(nameof(OnDraftCommand));
            }
        }

        public DelegateCommand OnLoadAgreementDetailsCommand
        {
            get => onLoadAgreementDetailsCommand;
            set
            {
                if (Equals(onLoadAgreementDetailsCommand, value))
                    return;

                onLoadAgreementDetailsCommand = value;
                RaisePropertyChanged(nameof(OnLoadAgreementDetailsCommand));
            }
        }

        public int HeightList
        {
            get => heightList;
            set
            {
                if (heightList == value)
                    return;

                heightList = value;
                RaisePropertyChanged(nameof(HeightList));
            }
        }

        public bool IsMaxMemberCapacity
        {
            // True only when details are loaded and hold more than one member; two members give
            // true, one gives false, and null details give false.
            get => !(AgreementDetails is null) && AgreementDetails.Members.Count > 1;
            set
            {
                // The getter is computed, and the assignments in LoadAgreementDetails and
                // OnNavigatedTo pass the value it already returns, so this check ends the setter
                // there.
                if (IsMaxMemberCapacity == value)
                    return;

                IsMaxMemberCapacity = value;
                RaisePropertyChanged(nameof(IsMaxMemberCapacity));
            }
        }

        #endregion

        #region -- Constructors --
        public AgreementCanvasPageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Track a user navigation in App Center Analytics
            Analytics.TrackEvent("User Navigated to Agreement Canvas Page");

            // Initialize Commands
            ItemTappedCommand = new DelegateCommand<Addon>(HandleAddonItemSelected);
            // The command runs from OnNavigatedTo on every arrival, so the details are fetched
            // again each time the page is shown.
            OnLoadAgreementDetailsCommand = new DelegateCommand(async () => await RunSafe(LoadAgreementDetails()));
            OnAddMemberCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                    return;
                // IsBusy blocks repeat taps while the page push is in flight and is cleared once
                // NavigateAsync completes.
                Device.BeginInvokeOnMainThread(() => IsBusy = true);
                var param = new NavigationParameters
                {
                    {"Agreement", Agreement}
                };
                // Only Agreement is passed here; the add-member page receives no details object.
                await NavigationService.NavigateAsync("AddMemberPage", param);
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            });

            OnMemberSelectedCommand = new DelegateCommand<Member>(async member =>
            {
                if (IsBusy)
                    return;
                Device.BeginInvokeOnMainThread(() => IsBusy = true);
                var param = new NavigationParameters
                {
                    {"Agreement", Agreement},
                    {"AgreementDetails", AgreementDetails},
                    {"Member", member}
                };
                // The profile page receives the tapped member and both agreement objects, which
                // MemberProfilePageViewModel reads in its OnNavigatedTo.
                await NavigationService.NavigateAsync("MemberProfilePage", param);
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            });

            // Saving as a draft makes no API call; DraftAgreement only returns to the previous
            // page.
            OnDraftCommand = new DelegateCommand(DraftAgreement);
            OnPublishCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                    return;

                // check if agreement have 2 members
                if (AgreementDetails is null || (!(AgreementDetails.Members is null) && AgreementDetails.Members.Count < 2))
                {
                    // Reached when details are not loaded yet or the member list has fewer than
                    // two entries, for example a single member. A null member list does not lead
                    // here.
                    await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementCanvasPublishError, AppResources.OkAlertButton);
                    return;
                }

                Device.BeginInvokeOnMainThread(() => IsBusy = true);
                // The publish request runs between the two busy toggles.
                await RunSafe(PublishAgreement());
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            });
        }
        #endregion

        #region -- Private helpers --
        async void DraftAgreement()
        {
            if (IsBusy)
                return;
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            await NavigationService.GoBackAsync();
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Posts the publish request for Agreement.Id. On a success status it shows a three-second
        /// toast and goes back a page; otherwise it shows the error toast and the page stays.
        /// Exceptions are sent to Crashes and are not rethrown, so the caller goes on to clear
        /// IsBusy.
        /// </summary>
        async Task PublishAgreement()
        {
            try
            {
                if (IsBusy)
                    return;
                var agreementPublishResponse = await _apiManager.PostPublishAgreement(Agreement.Id);
                var response = await agreementPublishResponse.Content.ReadAsStringAsync();
                if (agreementPublishResponse.IsSuccessStatusCode)
                {
                    AcrPageDialog.Toast(AppResources.AgreementCanvasPublishSuccess, TimeSpan.FromSeconds(3));
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    AcrPageDialog.Toast(AppResources.AgreementCanvasPublishError, TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Fetches the agreement by Agreement.Id. On a success status it deserializes the body into
        /// UserAgreementDetailsGetResponse and refreshes everything derived from it. It does
        /// nothing when no Agreement is set, shows a toast on a failed status, and reports
        /// exceptions to Crashes.
        /// </summary>
        async Task LoadAgreementDetails()
        {
            try
            {
                if (Agreement is null)
                    return;

                var agreementResponse = await _apiManager.GetAgreement(Agreement.Id);
                var response = await agreementResponse.Content.ReadAsStringAsync();
                if (agreementResponse.IsSuccessStatusCode)
                {
                    // Deserialization runs on a thread-pool thread through Task.Run. The await
                    // brings the result back here before any bound property is set.
                    var result = await Task.Run(() => JsonConvert.DeserializeObject<UserAgreementDetailsGetResponse>(response));
                    AgreementDetails = result;
                    // LoadAddOns reads AgreementDetails, so this call must follow the assignment
                    // above.
                    LoadAddOns();
                    IsMaxMemberCapacity = AgreementDetails.Members.Count > 1;
                    // The height is 130 per member plus a fixed 180; for example, two members give
                    // 2 * 130 + 180 = 440.
                    HeightList = AgreementDetails.Members.Count * 130 + 180;
                }
                else
                {
                    AcrPageDialog.Toast(AppResources.AgreementDetailsLoadError, TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Routes a tile tap by the tile's Name. The unnamed add tile opens AddAddOnsPage, the
        /// basic-settings tile opens CreateAgreementPage, and any other add-on opens AddOnPage with
        /// itself passed as AddOnEdit.
        /// </summary>
        async void HandleAddonItemSelected(Addon addon)
        {
            if (IsBusy)
                return;

            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // The add tile built in LoadAddOns is created without a Name, so a tap on it takes
            // this branch.
            if (string.IsNullOrEmpty(addon.Name))
            {
                var param = new NavigationParameters
                {
                    {"Agreement", Agreement},
                    {"AgreementDetails", AgreementDetails }
                };
                await NavigationService.NavigateAsync("AddAddOnsPage", param);
            }
            else
            {
                // This compares against the localized resource, which LoadAddOns also uses to
                // name the tile.
                if (addon.Name.Equals(AppResources.AgreementCanvasBasicSettings))
                {
                    var param = new NavigationParameters
                    {
                        {"Agreement", Agreement},
                        {"AgreementDetails", AgreementDetails }
                    };
                    await NavigationService.NavigateAsync("CreateAgreementPage", param);
                }
                else
                {
                    var param = new NavigationParameters
                    {
                        {"Agreement", Agreement},
                        {"AgreementDetails", AgreementDetails },
                        {"AddOnEdit", addon }
                    };
                    await NavigationService.NavigateAsync("AddOnPage", param);
                }
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Rebuilds AddOns from the current details. The result is the basic-settings tile first,
        /// then the agreement's add-ons, then an "add" tile unless the agreement is suspended.
        /// AgreementDetails must be non-null here.
        /// </summary>
        void LoadAddOns()
        {
            var basicSettings = new Addon { Name = AppResources.AgreementCanvasBasicSettings, Icon = "ic_canvas_basic_settings.png" };

            var addIcon = new Addon { Icon = "ic_canvas_add_addon.png" };

            // The collection is replaced rather than changed in place, so the setter raises a
            // change notification for AddOns to the bound view.
            AddOns = new ObservableCollection<Addon>(AgreementDetails.Addons);
            foreach (var addon in AddOns)
            {
                // Every agreement add-on gets the same icon, which replaces whatever icon value
                // the response held.
                addon.Icon = "ic_canvas_buy_and_sell";
            }

            // The insert happens after the icon loop, so the basic-settings tile keeps its own
            // icon and always sits first.
            AddOns.Insert(0, basicSettings);
                
            // Status is compared as an int with the Suspended enum value. A suspended agreement
            // gets no add tile, so the view offers no route to AddAddOnsPage.
            if(!AgreementDetails.Status.Equals((int)AgreementStatus.Suspended))
                AddOns.Add(addIcon);
        }
        #endregion

        #region -- Overrides --
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Handles three optional keys. Agreement replaces the stored agreement. AgreementDetails
        /// replaces the details and rebuilds the tiles at once. CreateAgreement replaces the
        /// agreement and starts a load. A load is then started in every case, so any values passed
        /// in are refreshed from the API afterwards.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The Agreement
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }

            // The updated Agreement details
            if (parameters.ContainsKey("AgreementDetails"))
            {
                AgreementDetails = parameters["AgreementDetails"] as UserAgreementDetailsGetResponse;
                // Details that arrive here must carry a Members list, because Count is read
                // without a null check.
                IsMaxMemberCapacity = AgreementDetails.Members.Count > 1;
                LoadAddOns();
            }

            // Navigated back from CreateAgreementPage
            if (parameters.ContainsKey("CreateAgreement"))
            {
                Agreement = parameters["CreateAgreement"] as AgreementGetResponse;
                OnLoadAgreementDetailsCommand.Execute();
            }

            OnLoadAgreementDetailsCommand.Execute();
        }

        public void Initialize(INavigationParameters parameters)
        {
        }
        #endregion
    }
}

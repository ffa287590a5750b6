/*
 * Builds the side menu of the signed-in area and acts on taps in it. The constructor fills a fixed
 * list of entries, each naming a page except the last, and NavigateCommand hands a tapped entry to
 * Navigate. Navigate either moves to the entry's page or, for the entry with no page name, signs
 * the user out: it resets the push topics, clears the stored token and opens login. Two more
 * commands open a prefilled mail draft, one for feedback and one for a bug report.
 */
using System;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models.Menu;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    public class MasterDetailMenuPageViewModel : BaseViewModel
    {
        #region Members
        /// <summary>
        /// Push service whose topic subscriptions are reset on sign-out.
        /// </summary>
        private readonly IFirebasePushNotification _pushNotification;
        #endregion

        #region Properties
        /// <summary>
        /// Entries in display order, set once in the constructor; the getter-only property means
        /// the collection object itself never changes.
        /// </summary>
        public ObservableCollection<MasterPageItem> MasterPageItems { get; }
        #endregion

        #region Commands
        public DelegateCommand<MasterPageItem> NavigateCommand { get; }

        public DelegateCommand OnGiveUsFeedbackCommand { get; }

        public DelegateCommand OnFoundABugCommand { get; }
        #endregion

        #region Constructors
        public MasterDetailMenuPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IFirebasePushNotification pushNotification, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _pushNotification = pushNotification;

            // The sign-out entry is told apart only by having no PageName, so any entry added here
            // without one would also sign the user out.
            MasterPageItems = new ObservableCollection<MasterPageItem>
            {
                new MasterPageItem { Title = AppResources.MenuHome, PageName = NavigationConstants.Home },
                new MasterPageItem { Title = AppResources.UserProfileTitle, PageName = NavigationConstants.UserProfile },
                new MasterPageItem { Title = AppResources.Calendar, PageName = NavigationConstants.Calendar },
                new MasterPageItem { Title = AppResources.MenuMembership, PageName = NavigationConstants.Membership },
                new MasterPageItem { Title = AppResources.MenuAboutUs, PageName = NavigationConstants.AboutUs },
                new MasterPageItem { Title = AppResources.MenuTipsAndTricks, PageName = NavigationConstants.TipsAndTricks },
                new MasterPageItem { Title = AppResources.MenuJalreVoStore, PageName = NavigationConstants.JalreVoStore },
                new MasterPageItem { Title = AppResources.MenuAccountSettings, PageName = NavigationConstants.AccountSettings },
                new MasterPageItem { Title = AppResources.MenuInvitePeople, PageName = NavigationConstants.InvitePeople },
                new MasterPageItem { Title = AppResources.MenuSignOut },
            };

            // The tapped item arrives as the command parameter; Navigate ignores a null item.
            NavigateCommand = new DelegateCommand<MasterPageItem>(Navigate);
            // The mail URI is handed to the device's default handler; its subject must stay
            // percent-encoded, as the bug report's space is written "%20".
            OnGiveUsFeedbackCommand = new DelegateCommand(() => Device.OpenUri(new Uri("mailto:feedback@jalrevo.example?subject=Feedback")));
            OnFoundABugCommand = new DelegateCommand(() => Device.OpenUri(new Uri("mailto:support@jalrevo.example?subject=Bug%20report")));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Being async void, nothing awaits it, so the command returns before the navigation ends.
        /// </summary>
        private async void Navigate(MasterPageItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.PageName != null)
            {
                // Relative to the master-detail page, so the page replaces its Detail.
                await NavigationService.NavigateAsync(item.PageName);
                return;
            }

            // Sign out as App.OnResume does on expiry: keep only the platform topic, drop the token.
            _pushNotification.UnsubscribeAll();
            // Resubscribes to the lowercase platform name, for example "android" from
            // Device.Android's "Android".
            _pushNotification.Subscribe(Device.RuntimePlatform.ToLower());
            // Only the token is cleared; the user id and other stored values remain. An empty
            // token is what QuickTour's OnSkip reads as signed out.
            Settings.UserAuthToken = string.Empty;
            await NavigationService.NavigateAsync(new Uri(NavigationConstants.Login, UriKind.Relative));
        }
        #endregion
    }
}

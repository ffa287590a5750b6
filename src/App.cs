/*
 * Boots the Prism application. OnInitialized picks the first page from stored settings, and
 * RegisterTypes wires services and page names into the container. The lifecycle overrides keep a
 * shared foreground flag that decides how incoming push notifications are handled. Received and
 * opened notifications, and incoming app links, are turned into event publications or into
 * absolute navigation URIs built from the registered page names, with a login redirect wherever a
 * case checks the stored auth token. At start and on resume, a signed-in user's store purchases
 * are checked, and a user with no purchase found is moved to the free plan through the API.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using Plugin.FirebasePushNotification;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Unity;
using JalreVo.Helpers;
using JalreVo.Helpers.Events;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels;
using JalreVo.Views;
using Xamarin.Forms;

namespace JalreVo
{
    public partial class App : PrismApplication
    {
        public static double ScreenHeight;
        public static double ScreenWidth;
        /// <summary>
        /// True from OnStart or OnResume until the next OnSleep. The notification-received handler
        /// reads it to decide whether to act inside the app.
        /// </summary>
        private static bool isForeground;

        /// <summary>
        /// Platform projects pass their initializer so Prism can add platform-specific
        /// registrations. The null default lets the app be constructed without one.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer)
        {
        }

        /// <summary>
        /// Picks the launch page from stored settings. No NavigateAsync call here is awaited,
        /// because this override is synchronous; each call starts navigation and returns.
        /// </summary>
        protected override void OnInitialized()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();
            // FlowListView is set up here, before any of the navigations below can build a page
            // that uses it.
            FlowListView.Init();
            // A first launch shows the tour, and the auth state is not consulted until that flag
            // is cleared.
            if (Settings.IsFirstTime)
            {
                NavigationService.NavigateAsync("QuickTourPage");
            }
            else
            {
                // An empty token sends the user to login. The leading slash in the URI makes Prism
                // replace the whole page stack instead of pushing onto it.
                if (string.IsNullOrEmpty(Settings.UserAuthToken))
                {
                    NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage"));
                }
                else if (Settings.UserAuthTokenExpiration < DateTime.Now)
                {
                    // Clearing the token makes expiry final: later checks in OnResume and in the
                    // link and notification handlers see an empty token. Expiry is compared
                    // against local time through DateTime.Now.
                    Settings.UserAuthToken = string.Empty;
                    NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage"));
                }
                else
                {
                    // A stored token is checked for expiry at launch above and again in
                    // OnResume.
                    NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage"));
                }
            }
        }
        /// <summary>
        /// Registers every page under the name its callers navigate to, and the services the view
        /// models take in their constructors.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Plugin singletons are registered as the exact objects their Current properties
            // return, so every resolve, including those in OnStart and OnResume, yields that same
            // object.
            containerRegistry.RegisterInstance(UserDialogs.Instance);
            containerRegistry.RegisterInstance(CrossFirebasePushNotification.Current);
            // RegisterSingleton creates one instance on first resolve and reuses it afterwards.
            // IApiManager, resolved in SubscribeUser, is one of these.
            containerRegistry.RegisterSingleton<IValidationService, ValidationService>();
            containerRegistry.RegisterSingleton<IApiService<IJalreVoApi>, ApiService<IJalreVoApi>>();
            containerRegistry.RegisterSingleton<IApiManager, ApiManager>();
            containerRegistry.RegisterSingleton<IGoogleMapsApiService, GoogleMapsApiService>();
            containerRegistry.RegisterInstance(Plugin.VersionTracking.CrossVersionTracking.Current);
            containerRegistry.RegisterInstance(Plugin.Media.CrossMedia.Current);
            containerRegistry.RegisterInstance(Plugin.FilePicker.CrossFilePicker.Current);
            containerRegistry.RegisterInstance(Plugin.FileUploader.CrossFileUploader.Current);
            containerRegistry.RegisterInstance(Plugin.Geolocator.CrossGeolocator.Current);

            // NavigationPage is registered so the NavigationPage segment in URIs such as
            // /NavigationPage/LoginPage can be resolved.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            // Without an explicit name, Prism keys each page by its class name. That is the string
            // the URIs in this class use, for example LoginPage or AgreementDetailsPage.
            containerRegistry.RegisterForNavigation<QuickTourPage, QuickTourPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<RegisterPage, RegisterPageViewModel>();
            containerRegistry.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<ResetPasswordPage, ResetPasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<MasterDetailMenuPage, MasterDetailMenuPageViewModel>();
            // HomePage is the page the selectedTab query in later URIs is aimed at. It is
            // registered here without a view model.
            containerRegistry.RegisterForNavigation<HomePage>();
            // The tabs are selected by these names (?selectedTab=), so they must be registered so.
            containerRegistry.RegisterForNavigation<AgreementsPage, AgreementsPageViewModel>();
            // These two pages are keyed by NavigationConstants values rather than by class name,
            // so any URI naming them must use those constants' values.
            containerRegistry.RegisterForNavigation<ActivityPage, ActivityPageViewModel>(NavigationConstants.ActivityTabbedPage);
            containerRegistry.RegisterForNavigation<PeoplePage, PeoplePageViewModel>(NavigationConstants.PeopleTabbedPage);
            containerRegistry.RegisterForNavigation<HistoryPage>();
            containerRegistry.RegisterForNavigation<CalendarPage, CalendarPageViewModel>();
            containerRegistry.RegisterForNavigation<AboutUsPage, AboutUsPageViewModel>();
            containerRegistry.RegisterForNavigation<AccountSettingsPage>();
            containerRegistry.RegisterForNavigation<InvitePeoplePage>();
            containerRegistry.RegisterForNavigation<TipsAndTricksPage>();
            containerRegistry.RegisterForNavigation<JalreVoStorePage>();
            containerRegistry.RegisterForNavigation<UserProfilePage, UserProfilePageViewModel>();
            containerRegistry.RegisterForNavigation<EditProfilePage, EditProfilePageViewModel>();
            containerRegistry.RegisterForNavigation<ChangeSecretQuestionPage, ChangeSecretQuestionPageViewModel>();
            // Its view model is named after the pad, not the page.
            containerRegistry.RegisterForNavigation<EditSignaturePage, EditSignaturePadPageViewModel>();
            containerRegistry.RegisterForNavigation<UserProfileTimeSheetPage>();
            containerRegistry.RegisterForNavigation<ChangePasswordPage, ChangePasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<AddMemberPage, AddMemberPageViewModel>();
            containerRegistry.RegisterForNavigation<CreateAgreementPage, CreateAgreementPageViewModel>();
            containerRegistry.RegisterForNavigation<CreateAgreementDetailsPage, CreateAgreementDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<AgreementCanvasPage, AgreementCanvasPageViewModel>();
            containerRegistry.RegisterForNavigation<AgreementDetailsPage, AgreementDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<HistoryDetailsPage, HistoryDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<CreateMemberPage, CreateMemberPageViewModel>();
            containerRegistry.RegisterForNavigation<LoadContactPage, LoadContactPageViewModel>();
            containerRegistry.RegisterForNavigation<MemberProfilePage, MemberProfilePageViewModel>();
            // Its view model keeps the project's spelling, Responsability.
            containerRegistry.RegisterForNavigation<AddResponsibilityPage, AddResponsabilityPageViewModel>();
            containerRegistry.RegisterForNavigation<SelectMemberPage, SelectMemberPageViewModel>();
            containerRegistry.RegisterForNavigation<SelectPlacePage, SelectPlacePageViewModel>();
            containerRegistry.RegisterForNavigation<AddAddOnsPage, AddAddOnsPageViewModel>();
            containerRegistry.RegisterForNavigation<AddOnPage, AddOnPageViewModel>();
            containerRegistry.RegisterForNavigation<PreviewPage>();
            containerRegistry.RegisterForNavigation<AgreedAgreementPage, AgreedAgreementPageViewModel>();
            containerRegistry.RegisterForNavigation<CounterAgreementPage, CounterAgreementPageViewModel>();
            containerRegistry.RegisterForNavigation<DiscussionBoardPage, DiscussionBoardPageViewModel>();
            containerRegistry.RegisterForNavigation<UserContactProfilePage, UserContactProfilePageViewModel>();
            containerRegistry.RegisterForNavigation<CreateContactPage, CreateContactPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Timesheet.AgreementTimesheetPage, AgreementTimesheetPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Membership.MembershipPage, MembershipPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Membership.MembershipDetailsPage, MembershipDetailsPageViewModel>();
            // The attachment pages' view models live in a namespace of their own, and the five
            // previews share one view model.
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddImagePage, ViewModels.AddOnAttachmentPagesViewModel.AddImagePageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddPdfPage, ViewModels.AddOnAttachmentPagesViewModel.AddPdfPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddTextPage, ViewModels.AddOnAttachmentPagesViewModel.AddTextPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.RecordAudioPage, ViewModels.AddOnAttachmentPagesViewModel.RecordAudioPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.BriefCasePage, ViewModels.AddOnAttachmentPagesViewModel.BriefCasePageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddPlacePage, ViewModels.AddOnAttachmentPagesViewModel.AddPlacePageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.ImagePreviewPage, ViewModels.AddOnAttachmentPagesViewModel.AttachmentPreviewPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.PlacePreviewPage, ViewModels.AddOnAttachmentPagesViewModel.AttachmentPreviewPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddOnAttachmentPreviewPages.PdfPreviewPage, ViewModels.AddOnAttachmentPagesViewModel.AttachmentPreviewPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AddOnAttachmentPreviewPages.TextPreviewPage, ViewModels.AddOnAttachmentPagesViewModel.AttachmentPreviewPageViewModel>();
            // The audio preview is paired with its own view model from a nested namespace. The
            // image, place, PDF and text previews above share AttachmentPreviewPageViewModel.
            containerRegistry.RegisterForNavigation<Views.AddOnAttachmentPages.AudioPreviewPage, ViewModels.AddOnAttachmentPagesViewModel.AddOnAttachmentPreviewPagesViewModels.AudioPreviewPageViewModel>();
        }

        /// <summary>
        /// The notification handlers attached below stay in place for the rest of the process.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // The flag is set before any handler is attached, so a notification arriving right
            // after start is treated as foreground.
            isForeground = true;
            // Config.AppCenter supplies the key that AppCenter.Start needs; Analytics and Crashes
            // are the services started with it.
            Microsoft.AppCenter.AppCenter.Start(Config.AppCenter, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

            // A store purchase that has lapsed moves a signed-in user back to the free plan.
            if (!string.IsNullOrEmpty(Settings.UserAuthToken))
            {
                // The task is discarded rather than awaited, so startup goes on while the store is
                // queried.
                _ = CheckSubscriptionStatus();
            }

            // This resolves the instance registered in RegisterTypes from
            // CrossFirebasePushNotification.Current.
            var pushNotificationInstance = Container.Resolve<IFirebasePushNotification>();
            pushNotificationInstance.OnTokenRefresh += (s, p) => { };
            // The topic is the platform name in lower case, for example Device.RuntimePlatform
            // "iOS" becomes "ios" and "Android" becomes "android". OnResume resubscribes to this
            // same topic after signing a user out.
            pushNotificationInstance.Subscribe(Device.RuntimePlatform.ToLower());
            pushNotificationInstance.OnNotificationReceived += (s, p) =>
            {
                var type = string.Empty;
                var message = string.Empty;
                //if the app is in foreground and there is silent key in the data, donot show the pushnotification
                if (isForeground && !p.Data.ContainsKey("silent"))
                {
                    // Adding the key means a payload that already carries silent fails the check
                    // above, so a payload passed through this handler twice is acted on only once.
                    // The check also guarantees Add never meets an existing key.
                    p.Data.Add("silent", "true");
                    // Only the type and message entries are read. A missing entry leaves its
                    // variable as an empty string.
                    foreach (var data in p.Data)
                    {
                        if (data.Key.Equals("type"))
                        {
                            type = data.Value.ToString();
                        }

                        if (data.Key.Equals("message"))
                        {
                            message = data.Value.ToString();
                        }
                    }

                    // A payload without a type entry is still marked silent, but nothing is
                    // published for it.
                    if (!string.IsNullOrEmpty(type))
                    {
                        // The work is moved to the main thread before any event is published or
                        // any dialog is shown. Each case publishes true on one event, and only
                        // agreements also shows the message as a three-second toast.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            switch (type)
                            {
                                case "agreements":
                                    Container.Resolve<IEventAggregator>().GetEvent<UpdateAgreementDetailsEvent>().Publish(true);
                                    Container.Resolve<IUserDialogs>().Toast($"{message ?? ""}", TimeSpan.FromSeconds(3));
                                    break;
                                case "contacts":
                                    Container.Resolve<IEventAggregator>().GetEvent<UpdatePeopleListEvent>().Publish(true);
                                    break;
                                case "discussion":
                                    Container.Resolve<IEventAggregator>().GetEvent<UpdateDiscussionBoardEvent>().Publish(true);
                                    break;
                                // Any type other than the three named ones refreshes the activity
                                // list.
                                default:
                                    Container.Resolve<IEventAggregator>().GetEvent<UpdateActivityListEvent>().Publish(true);
                                    break;
                            }
                        });
                    }
                }
            };
            // Handles a tap on a notification. Unlike the received handler, it ignores
            // isForeground and the silent marker and navigates whenever a type is present.
            pushNotificationInstance.OnNotificationOpened += (s, p) =>
            {
                var type = string.Empty;
                var agreementId = string.Empty;
                foreach (var data in p.Data)
                {
                    if (data.Key.Equals("type"))
                    {
                        type = data.Value.ToString();
                    }

                    // agreement_id is used only by the agreements and discussion cases. If it is
                    // absent, their stub agreement carries an empty Id.
                    if (data.Key.Equals("agreement_id"))
                    {
                        agreementId = data.Value.ToString();
                    }
                }

                if (!string.IsNullOrEmpty(type))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        switch (type)
                        {
                            case "agreements":
                                // The details page receives a stub AgreementGetResponse with only
                                // Id set. This case does not look at the auth token.
                                NavigationParameters detailsParameters = new NavigationParameters();
                                AgreementGetResponse detailsAgreement = new AgreementGetResponse()
                                {
                                    Id = agreementId,
                                };
                                detailsParameters.Add("Agreement", detailsAgreement);

                                // The absolute URI rebuilds the whole stack (menu, navigation
                                // page, home, then details), so going back from details lands on
                                // HomePage.
                                await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage/AgreementDetailsPage"), detailsParameters);
                                break;
                            case "contacts":
                                //Navigate to People Tab
                                if (string.IsNullOrEmpty(Settings.UserAuthToken))
                                {
                                    await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative));
                                }
                                else
                                {
                                    // selectedTab asks the tabbed HomePage to open on the named
                                    // tab.
                                    await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=PeoplePage", UriKind.Relative));
                                }
                                break;
                            case "discussion":
                                //Navigate to Discussion Tab
                                NavigationParameters boardParameters = new NavigationParameters();
                                AgreementGetResponse boardAgreement = new AgreementGetResponse()
                                {
                                    Id = agreementId,
                                };
                                boardParameters.Add("Agreement", boardAgreement);
                                // The same stub is passed under both Agreement and LoadAgreement.
                                // The link handler's discussionBoard case builds identical
                                // parameters.
                                boardParameters.Add("LoadAgreement", boardAgreement);

                                await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage/AgreementDetailsPage/DiscussionBoardPage"), boardParameters);
                                break;
                            default:
                                //Navigate to Activity Tab
                                if (string.IsNullOrEmpty(Settings.UserAuthToken))
                                {
                                    await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative));
                                }
                                else
                                {
                                    await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=ActivityPage", UriKind.Relative));
                                }
                                break;
                        }
                    });
                }
            };
        }

        /// <summary>
        /// An async void override lets the lifecycle method await. If the token has expired it
        /// signs the user out; if the token is still valid it re-checks the store subscription.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            isForeground = true;

            // For an expired token, the device leaves every topic and rejoins only the platform
            // topic used in OnStart. The token is then cleared and the stack is replaced by login.
            if (!string.IsNullOrEmpty(Settings.UserAuthToken) && Settings.UserAuthTokenExpiration < DateTime.Now)
            {
                var pushNotificationInstance = Container.Resolve<IFirebasePushNotification>();
                pushNotificationInstance.UnsubscribeAll();
                pushNotificationInstance.Subscribe(Device.RuntimePlatform.ToLower());
                Settings.UserAuthToken = string.Empty;
                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative));
            }
            else if (!string.IsNullOrEmpty(Settings.UserAuthToken))
            {
                // Runs only for a token that is still valid, and unlike in OnStart the check is
                // awaited here.
                await CheckSubscriptionStatus();
            }
        }
        protected override void OnSleep()
        {
            base.OnSleep();
            // While the flag is false, incoming notifications skip the in-app refresh and toast in
            // the received handler.
            isForeground = false;
        }

        /// <summary>
        /// Handles links into the app. A link whose host does not end with the app's domain,
        /// compared case-insensitively, is ignored; the rest are routed by how many path segments
        /// they have.
        /// </summary>
        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            if (uri.Host.EndsWith("jalrevo.example", StringComparison.OrdinalIgnoreCase))
            {
                // Segments holds the leading "/" as element 0, so a path such as /invite gives two
                // segments, and element 1 is the first path name.
                if (uri.Segments != null && uri.Segments.Length == 2)
                {
                    //in case of main pages
                    var type = uri.Segments[1].Replace("/", "");
                    // Only invite is recognised as a single segment. Any other single name goes to
                    // login whatever the sign-in state.
                    if (type.Equals("invite"))
                    {
                        //Check logged in status
                        if (string.IsNullOrEmpty(Settings.UserAuthToken))
                        {
                            await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative));
                        }
                        else
                        {
                            await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=ActivityPage", UriKind.Relative));
                        }
                    }
                    else
                    {
                        await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative));
                    }
                }
                else if (uri.Segments != null && uri.Segments.Length == 3)
                {
                    var type = uri.Segments[1].Replace("/", "");
                    var value = uri.Segments[2];

                    var navigationLogin = new NavigationParameters();
                    // Every signed-out case below passes the whole link to the login page under
                    // the key Login.
                    navigationLogin.Add("Login", uri);

                    switch (type)
                    {
                        case "invite":
                            //Open Invite Page
                            var navigationParameters = new NavigationParameters();
                            navigationParameters.Add("Invite", value);
                            //Check logged in status
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                            }
                            else
                            {
                                //Open invitation page
                                await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=ActivityPage", UriKind.Relative), navigationParameters);
                            }
                            break;
                        case "acceptInvite":
                            //Accept Invite
                            var navigationAcceptParameters = new NavigationParameters();
                            navigationAcceptParameters.Add("AcceptInvite", value);
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                            }
                            else
                            {
                                await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=ActivityPage", UriKind.Relative), navigationAcceptParameters);
                            }
                            break;
                        case "declineInvite":
                            //Decline Invite
                            var navigationDeclineParameters = new NavigationParameters();
                            navigationDeclineParameters.Add("DeclineInvite", value);
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                            }
                            else
                            {
                                await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage?selectedTab=ActivityPage", UriKind.Relative), navigationDeclineParameters);
                            }
                            break;
                        // With a valid token, a three-segment confirm link navigates nowhere; the
                        // longer confirm links are handled further down.
                        case "confirm":
                            //Confirm Invite
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                            }
                            break;
                        case "agreementDetails":
                            //Navigate to Agreement Details
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                                break;
                            }
                            NavigationParameters detailsParameters = new NavigationParameters();
                            AgreementGetResponse detailsAgreement = new AgreementGetResponse()
                            {
                                Id = value,
                            };
                            detailsParameters.Add("Agreement", detailsAgreement);

                            // Like the notification path, this passes a stub agreement holding
                            // only the Id taken from the link.
                            await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage/AgreementDetailsPage"), detailsParameters);
                            break;
                        case "discussionBoard":
                            //Navigate to Discussion Tab
                            if (string.IsNullOrEmpty(Settings.UserAuthToken))
                            {
                                await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationLogin);
                                break;
                            }
                            NavigationParameters boardParameters = new NavigationParameters();
                            AgreementGetResponse boardAgreement = new AgreementGetResponse()
                            {
                                Id = value,
                            };
                            boardParameters.Add("Agreement", boardAgreement);
                            boardParameters.Add("LoadAgreement", boardAgreement);

                            await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage/AgreementDetailsPage/DiscussionBoardPage"), boardParameters);
                            break;
                        // Names that are not recognised are handed back to the system through
                        // Device.OpenUri.
                        default:
                            Device.OpenUri(uri);
                            break;
                    }
                }
                else if (uri.Segments != null && uri.Segments.Length > 3)
                {
                    var type = uri.Segments[1].Replace("/", "");
                    var path = uri.AbsolutePath;
                    var slashCount = 0;
                    var slashPosition = 0;
                    // Finds the index of the second slash, the one that ends the type name.
                    // slashPosition holds that index when the loop breaks.
                    for (var i = 0; i < path.Length; i++)
                    {
                        if (path[i].Equals('/'))
                        {
                            slashCount += 1;
                            slashPosition = i;
                        }

                        if (slashCount > 1)
                        {
                            break;
                        }
                    }

                    var endIndex = path.LastIndexOf('/');
                    var startPoint = endIndex + 1;
                    var length = startPoint - slashPosition - 2;

                    var userId = path.Substring(startPoint);
                    // The code spans everything between the second and the last slash, so
                    // /confirm/a/b/123 gives code "a/b". A trailing slash leaves userId empty.
                    var code = path.Substring((slashPosition + 1), length);

                    // Both request objects are built from the same pair before the type is
                    // checked; only the one matching the case is passed on.
                    var resetParameter = new ResetPasswordPostRequest()
                    {
                        UserId = userId,
                        Code = code,
                    };

                    var confirmParameter = new ConfirmUserEmailPostRequest()
                    {
                        UserId = userId,
                        Code = code,
                    };

                    var navigationParameterConfirm = new NavigationParameters();
                    navigationParameterConfirm.Add("ConfirmUserEmail", confirmParameter);

                    var navigationParameterReset = new NavigationParameters();
                    navigationParameterReset.Add("ResetPassword", resetParameter);

                    switch (type)
                    {
                        case "resetPassword":
                            // ResetPasswordPage becomes the sole root, with no NavigationPage
                            // around it and no sign-in check.
                            await NavigationService.NavigateAsync(new Uri("/ResetPasswordPage", UriKind.Relative), navigationParameterReset);
                            break;
                        case "confirm":
                            // Hands the login page the ConfirmUserEmail request built above.
                            await NavigationService.NavigateAsync(new Uri("/NavigationPage/LoginPage", UriKind.Relative), navigationParameterConfirm);
                            break;
                        default:
                            Device.OpenUri(uri);
                            break;
                    }
                }
                else
                {
                    // A matching host whose path is just "/" is handed to the system.
                    Device.OpenUri(uri);
                }
            }
        }

        /// <summary>
        /// Asks the store about each product in AppConstants.SubscriptionsAvailable in order,
        /// stopping at the first one reported as purchased. The method returns true in every case,
        /// and both callers ignore the value.
        /// </summary>
        private async Task<bool> CheckSubscriptionStatus()
        {
            var hasSubscription = false;

            foreach (var appPurchase in AppConstants.SubscriptionsAvailable)
            {
                var breakLoop = false;
                // If a UserCancelStoreLoginEvent is published while the store call is pending,
                // breakLoop is set and the loop ends after that call without counting a purchase.
                // hasSubscription then stays false, so the downgrade below can run.
                Container.Resolve<IEventAggregator>().GetEvent<UserCancelStoreLoginEvent>().Subscribe(e =>
                {
                    breakLoop = true;
                });
                var result = await Container.Resolve<IAppPurchaseManager>().WasItemPurchased(appPurchase);
                if (breakLoop)
                {
                    break;
                }

                if (result)
                {
                    hasSubscription = true;
                    break;
                }
            }

            // When no purchase is found, including the case of an empty product list, the
            // downgrade runs only if the stored level is above 1; lower levels are left alone.
            if (!hasSubscription && Settings.UserSubscription > 1)
            {
                //Force Unsubscription
                await SubscribeUser();
            }

            return true;
        }

        /// <summary>
        /// Moves the current user to the free store product through the API.
        /// </summary>
        private async Task SubscribeUser()
        {
            var request = new SubscribeUserRequest()
            {
                SubscriptionStoreProductId = "jalrevo.free.subscription",
            };

            try
            {
                var subscribeUserResponse = await Container.Resolve<IApiManager>().SubscribeCurrentUser(request);
                var content = await subscribeUserResponse.Content.ReadAsStringAsync();
                // On success both stored subscription settings drop to 0. A failed status or any
                // exception leaves them unchanged, so the next start or resume checks again.
                if (subscribeUserResponse.IsSuccessStatusCode)
                {
                    Settings.UserSubscriptionLevel = Settings.UserSubscription = 0;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

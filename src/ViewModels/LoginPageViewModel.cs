using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Plugin.VersionTracking.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for the sign-in screen: checks e-mail and password locally, signs in and keeps
    /// the session in Settings; or signs in with a Facebook, Google or LinkedIn token from the
    /// OAuth2 service. It also confirms an e-mail from a confirmation link, and replays a
    /// link that was opened while signed out once the user has signed in.
    /// </summary>
    public class LoginPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members

        private readonly IValidationService _validationService;
        private readonly IVersionTracking _versionTracking;
        private readonly IFirebasePushNotification _firebasePushNotification;
        private readonly IOAuth2Service _oAuth2Service;

        /// <summary>
        /// The provider whose sign-in is open; the service's events do not say which one.
        /// </summary>
        private SocialAuthTypes _socialAuthType;

        /// <summary>
        /// The app link that brought the user here while signed out; kept across a visit to the
        /// register or forgot-password page, since coming back passes no parameters.
        /// </summary>
        private Uri _pendingAppLink;

        #endregion

        #region Properties

        private UserProfile _user = new UserProfile();
        public UserProfile User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        /// <summary>
        /// Shown as, for example, "v1.2.3", as on the About us page.
        /// </summary>
        public string CurrentVersion => "v" + _versionTracking.CurrentVersion;

        #endregion

        #region Commands

        private DelegateCommand _onValidationCommand;
        public DelegateCommand OnValidationCommand
        {
            get => _onValidationCommand;
            set => SetProperty(ref _onValidationCommand, value);
        }

        private DelegateCommand _onRegisterCommand;
        public DelegateCommand OnRegisterCommand
        {
            get => _onRegisterCommand;
            set => SetProperty(ref _onRegisterCommand, value);
        }

        private DelegateCommand _onForgotPasswordCommand;
        public DelegateCommand OnForgotPasswordCommand
        {
            get => _onForgotPasswordCommand;
            set => SetProperty(ref _onForgotPasswordCommand, value);
        }

        private DelegateCommand _onLoginWithFacebookCommand;
        public DelegateCommand OnLoginWithFacebookCommand
        {
            get => _onLoginWithFacebookCommand;
            set => SetProperty(ref _onLoginWithFacebookCommand, value);
        }

        private DelegateCommand _onLoginWithGoogleCommand;
        public DelegateCommand OnLoginWithGoogleCommand
        {
            get => _onLoginWithGoogleCommand;
            set => SetProperty(ref _onLoginWithGoogleCommand, value);
        }

        private DelegateCommand _onLoginWithLinkedInCommand;
        public DelegateCommand OnLoginWithLinkedInCommand
        {
            get => _onLoginWithLinkedInCommand;
            set => SetProperty(ref _onLoginWithLinkedInCommand, value);
        }

        #endregion

        #region Constructors
        public LoginPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService,
            IValidationService validationService, IVersionTracking versionTracking, IFirebasePushNotification firebasePushNotification, IOAuth2Service oAuth2Service)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Login Page");

            _validationService = validationService;
            _versionTracking = versionTracking;
            _firebasePushNotification = firebasePushNotification;
            _oAuth2Service = oAuth2Service;

            // Attached before any Authenticate call, as the service asks. A cancel leaves the
            // user here, signed out.
            _oAuth2Service.OnSuccess += async (sender, accessToken) => await SocialLogin(accessToken);
            _oAuth2Service.OnError += async (sender, message) => await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, message, AppResources.OkAlertButton);

            User.PasswordField.NotValidMessageError = AppResources.PasswordRequired;

            OnValidationCommand = new DelegateCommand(async () => await Validate());
            OnRegisterCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.Register));
            OnForgotPasswordCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.ForgotPassword));
            OnLoginWithFacebookCommand = new DelegateCommand(() => Authenticate(SocialAuthTypes.FacebookAuth, Config.FacebookClientID, null, "email",
                Config.FacebookAuthorizeUrl, Config.FacebookRedirectUrl, null));
            OnLoginWithGoogleCommand = new DelegateCommand(() => Authenticate(SocialAuthTypes.GoogleAuth, Config.GoogleClientID, null, "email profile",
                Config.GoogleAuthorizeUrl, Config.GoogleRedirectUrl, null));
            OnLoginWithLinkedInCommand = new DelegateCommand(() => Authenticate(SocialAuthTypes.LinkedInAuth, Config.LinkedInClientID, Config.LinkedInClientSecret, "r_liteprofile r_emailaddress",
                Config.LinkedInAuthorizeUrl, Config.LinkedInRedirectUrl, Config.LinkedInAccessTokenUrl));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Marks each field from its own value, so a field fixed on a later try is cleared; nothing
        /// is sent while either one is wrong.
        /// </summary>
        private async Task Validate()
        {
            if (IsBusy)
            {
                return;
            }

            var email = User.EmailField.Data?.Trim();
            User.EmailField.NotValidMessageError = string.IsNullOrEmpty(email) ? AppResources.EmailRequired : AppResources.EmailValidation;
            User.EmailField.IsNotValid = !_validationService.ValidateEmail(email);
            User.PasswordField.IsNotValid = string.IsNullOrEmpty(User.PasswordField.Data);

            if (User.EmailField.IsNotValid || User.PasswordField.IsNotValid)
            {
                return;
            }

            IsBusy = true;
            await RunSafe(Login(email));
        }

        private async Task Login(string email)
        {
            var loginResponse = await _apiManager.PostUserAuthentication(new UserAuthRequest
            {
                Email = email,
                Password = User.PasswordField.Data
            });

            await SignIn(loginResponse, null);
        }

        private void Authenticate(SocialAuthTypes socialAuthType, string clientId, string clientSecret, string scope, string authorizeUrl, string redirectUrl, string accessTokenUrl)
        {
            if (IsBusy)
            {
                return;
            }

            _socialAuthType = socialAuthType;
            _oAuth2Service.Authenticate(clientId, clientSecret, scope, new Uri(authorizeUrl), new Uri(redirectUrl), accessTokenUrl == null ? null : new Uri(accessTokenUrl));
        }

        private async Task SocialLogin(string accessToken)
        {
            IsBusy = true;
            await RunSafe(PostSocialLogin(new UserSocialAuthRequest { AccessToken = accessToken, SocialAuthType = _socialAuthType }));
        }

        private async Task PostSocialLogin(UserSocialAuthRequest socialAuthRequest)
        {
            HttpResponseMessage loginResponse;
            switch (socialAuthRequest.SocialAuthType)
            {
                case SocialAuthTypes.FacebookAuth:
                    loginResponse = await _apiManager.PostAuthenticateFacebookUser(socialAuthRequest);
                    break;
                case SocialAuthTypes.GoogleAuth:
                    // Google tells the server apart by the client it signed in through.
                    loginResponse = Device.RuntimePlatform == Device.Android
                        ? await _apiManager.PostAuthenticateGoogleAndroidUser(socialAuthRequest)
                        : await _apiManager.PostAuthenticateGoogleUser(socialAuthRequest);
                    break;
                default:
                    loginResponse = await _apiManager.PostAuthenticateLinkedInUser(socialAuthRequest);
                    break;
            }

            await SignIn(loginResponse, socialAuthRequest);
        }

        /// <summary>
        /// Keeps the session from a sign-in answer and opens home. A social user without a
        /// password is then asked to set one, on top of home.
        /// </summary>
        private async Task SignIn(HttpResponseMessage loginResponse, UserSocialAuthRequest socialAuthRequest)
        {
            var response = await loginResponse.Content.ReadAsStringAsync();

            if (!loginResponse.IsSuccessStatusCode)
            {
                // No token is kept from a failed try, so App still treats the user as signed out.
                await ShowServerError(response);
                return;
            }

            var token = await Task.Run(() => JsonConvert.DeserializeObject<UserAuthResponse>(response));

            // The expiry must be stored too: its default is the first read's "now", which would
            // make App.OnResume sign the user out on the next resume.
            Settings.UserAuthToken = token.Token;
            Settings.UserAuthTokenExpiration = token.Expiration;
            Settings.UserId = token.UserId;

            // The same per-user topic the agreements list subscribes, so pushes about the user's
            // agreements arrive before that list is first loaded.
            _firebasePushNotification.Subscribe("user_" + token.UserId);

            Analytics.TrackEvent("User Logged In");

            AcrPageDialog.HideLoading();

            if (socialAuthRequest != null && !token.HasPassword)
            {
                var parameters = new NavigationParameters { { NavigationDataConstants.UserSocialAuthRequest, socialAuthRequest } };
                await NavigationService.NavigateAsync(new Uri(NavigationConstants.MasterDetail + NavigationConstants.ResetPassword, UriKind.Relative), parameters);
            }
            else
            {
                await NavigationService.NavigateAsync(new Uri(NavigationConstants.MasterDetail, UriKind.Relative));
            }

            // Home comes first so that a link App has no signed-in target for (a short /confirm
            // link) still leaves the user at home; App then routes the link as if just opened.
            if (_pendingAppLink != null)
            {
                var appLink = _pendingAppLink;
                _pendingAppLink = null;
                Application.Current.SendOnAppLinkRequestReceived(appLink);
            }
        }

        private async Task ConfirmEmail(ConfirmUserEmailPostRequest confirmUserEmail)
        {
            var confirmResponse = await _apiManager.PostConfirmEmail(confirmUserEmail.UserId, confirmUserEmail.Code);

            var response = await confirmResponse.Content.ReadAsStringAsync();

            if (confirmResponse.IsSuccessStatusCode)
            {
                AcrPageDialog.HideLoading();

                await PageDialogService.DisplayAlertAsync(AppResources.EmailConfirmedTitle, AppResources.EmailConfirmedMessage, AppResources.OkAlertButton);
            }
            else
            {
                await ShowServerError(response);
            }
        }

        /// <summary>
        /// Shows the first entry of the server's {"Errors":[…]} body.
        /// </summary>
        private async Task ShowServerError(string response)
        {
            AcrPageDialog.HideLoading();

            await ShowApiError(response);
        }
        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue(NavigationDataConstants.Login, out Uri appLink))
            {
                _pendingAppLink = appLink;
            }

            if (parameters.TryGetValue(NavigationDataConstants.ConfirmUserEmail, out ConfirmUserEmailPostRequest confirmUserEmail) && confirmUserEmail != null)
            {
                await RunSafe(ConfirmEmail(confirmUserEmail));
            }
        }
        #endregion

        /// <summary>
        /// The part of the sign-in answer the app keeps.
        /// </summary>
        internal class UserAuthResponse
        {
            public string Token { get; set; }

            public DateTime Expiration { get; set; }

            public string UserId { get; set; }

            public bool HasPassword { get; set; }
        }
    }
}

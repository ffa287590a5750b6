/*
 * Drives the account jobs through the app's text screen: registering, confirming the email,
 * signing in, resetting a password and expiring a token on resume. Each Screen call sends one
 * command (tap, type, pick, answer, link, sleep, resume) and returns the screen's text, which the
 * asserts search. The outcome is checked in three places: the server's Store, the static Settings,
 * and Application.Current. Settings, CrossMedia.PhotoPath and Config are static, so a test that
 * changes one relies on the host's setup for a clean start.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using JalreVo.Helpers;
using JalreVo.Views;
using JalreVoApi;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// The account jobs, driven on the text screen against the stand-in back end.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Used both to fill the form and to sign in later, so the created account can be signed in
        /// with it.
        /// </summary>
        private const string Password = "Passw0rd1";

        /// <summary>
        /// The back end's Store comes from the server's service container, so a test can see what
        /// the app's requests changed.
        /// </summary>
        private static Store StoreOf(AppHost host) => host.Server.Services.GetRequiredService<Store>();

        /// <summary>
        /// IsFirstTime is cleared before Launch, so the app opens as a returning, signed-out user
        /// whose first screen takes the login fields.
        /// </summary>
        private static AppHost SignedOut()
        {
            var host = new AppHost(withServer: true);
            Settings.IsFirstTime = false;
            host.Launch();
            return host;
        }

        /// <summary>
        /// Fills the whole registration form but does not submit it, so a test can still change a
        /// field. With a null email the Email field is left empty for the required-field check.
        /// </summary>
        private static void Register(AppHost host, string email)
        {
            host.Screen("tap Register now");
            if (email != null)
            {
                host.Screen("type Email " + email);
            }
            host.Screen("type First name Ann");
            host.Screen("type Last name Lee");
            host.Screen("type Occupation Baker");
            host.Screen("pick countryPicker 1");
            host.Screen("pick State 43");
            host.Screen("type City Austin");
            host.Screen("type Phone 5125550100");
            host.Screen("type Password " + Password);
            host.Screen("type Confirm password " + Password);
        }

        /// <summary>
        /// Returns the screen shown after tapping Log in, so the caller can look for an alert or
        /// the next page.
        /// </summary>
        private static string SignIn(AppHost host, string email, string password)
        {
            host.Screen("type Email " + email);
            host.Screen("type Password " + password);
            return host.Screen("tap Log in");
        }

        [Fact]
        public void RegisterNeedsTheEmailThenStoresTheUser()
        {
            using var host = SignedOut();
            Register(host, null);
            // With the email missing and the confirmation mismatched, one tap must report both
            // errors.
            host.Screen("type Confirm password Passw0rd2");

            var refused = host.Screen("tap CREATE ACCOUNT");
            Assert.Contains("! The email is required.", refused);
            Assert.Contains("! " + AppResources.PasswordsMustMatchError, refused);
            // A refused form sends nothing, so no user is stored.
            Assert.Empty(StoreOf(host).Users);

            // Restores the matching confirmation, so the second try fails on nothing but the
            // email, which is typed next.
            host.Screen("type Confirm password " + Password);

            host.Screen("type Email ann@x.example");
            var created = host.Screen("tap CREATE ACCOUNT");
            Assert.Contains("Account created", created);
            var user = Assert.Single(StoreOf(host).Users);
            Assert.Equal("ann@x.example", user.Email);
            // A new account starts unconfirmed; only the confirm link sets EmailConfirmed.
            Assert.False(user.EmailConfirmed);
            Assert.Contains("== LoginPage", host.Screen("answer OK"));
        }

        [Fact]
        public void RegisterWithAPhotoUploadsItAsTheProfilePictureAndLeavesTheUserSignedOut()
        {
            using var host = SignedOut();
            var photo = Path.Combine(host.DataFolder, "me.png");
            // The file must exist before the media picker returns its path.
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
            Register(host, "ann@x.example");
            // PhotoPath is static, so the finally clears it even when an assert fails; otherwise
            // later tests would pick this photo.
            CrossMedia.PhotoPath = photo;
            try
            {
                host.Screen("tap profileImage");
                host.Screen("answer Pick a photo");
                Assert.Contains("Account created", host.Screen("tap CREATE ACCOUNT"));
            }
            finally
            {
                CrossMedia.PhotoPath = null;
            }

            Assert.Contains("== LoginPage", host.Screen("answer OK"));
            // Registering does not sign the user in, so no token is kept.
            Assert.Equal(string.Empty, Settings.UserAuthToken);
            var user = StoreOf(host).Users.Single();
            // ProfilePicture holds a URL. The bytes downloaded from it must equal the file written
            // above, which proves the upload.
            Assert.Equal(File.ReadAllBytes(photo), new HttpClient().GetByteArrayAsync(user.ProfilePicture).Result);
        }

        [Fact]
        public void ConfirmLinkOpensLoginAndConfirmsTheEmail()
        {
            using var host = SignedOut();
            Register(host, "ann@x.example");
            host.Screen("tap CREATE ACCOUNT");
            host.Screen("answer OK");
            var user = StoreOf(host).Users.Single();

            // The confirm link carries ConfirmCode, then the user's Id, as path segments.
            var shown = host.Screen($"link https://app.jalrevo.example/confirm/{user.ConfirmCode}/{user.Id}");

            Assert.Contains("== LoginPage", shown);
            Assert.True(user.EmailConfirmed);
        }

        [Fact]
        public void SignInRefusesAWrongPasswordThenOpensHomeAndStaysSignedIn()
        {
            using var host = SignedOut();
            Register(host, "ann@x.example");
            host.Screen("tap CREATE ACCOUNT");
            host.Screen("answer OK");

            var refused = SignIn(host, "ann@x.example", "Wrong0pass");
            // A wrong password gives an alert and keeps no token; answering OK clears the alert
            // for the second try.
            Assert.Contains("!! alert", refused);
            Assert.Equal(string.Empty, Settings.UserAuthToken);
            host.Screen("answer OK");

            var home = SignIn(host, "ann@x.example", Password);
            Assert.Contains("== AgreementsPage", home);
            Assert.DoesNotContain("toast", home);
            Assert.NotEmpty(Settings.UserAuthToken);
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);
            Assert.IsType<HomePage>(((FlyoutPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last());

            // A second launch with the saved token opens the menu page at once, without the login
            // page.
            host.Launch();
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);
        }

        [Fact]
        public void SignInWithoutTheServerShowsAnErrorAndKeepsNoToken()
        {
            using var host = SignedOut();
            // Points the app at a local port where no server is expected, so the sign-in request
            // fails and the load-error alert shows.
            Config.JalreVoApiUrl = "http://127.0.0.1:9";

            var shown = SignIn(host, "ann@x.example", Password);

            Assert.Contains($"!! alert \"{AppResources.ErrorTitle}\": {AppResources.ErrorLoadingData}", shown);
            Assert.Equal(string.Empty, Settings.UserAuthToken);
        }

        [Fact]
        public void ForgotPasswordLinkResetsThePassword()
        {
            using var host = SignedOut();
            Register(host, "ann@x.example");
            host.Screen("tap CREATE ACCOUNT");
            host.Screen("answer OK");

            host.Screen("tap Forgot password?");
            host.Screen("type EmailEntry ann@x.example");
            host.Screen("tap SendButton");
            host.Screen("answer OK");
            var user = StoreOf(host).Users.Single();
            // Asking for a reset stores a ResetCode on the user, and the link below needs it.
            Assert.NotNull(user.ResetCode);

            // A query string after the Id must still open the reset page.
            var reset = host.Screen($"link https://app.jalrevo.example/resetPassword/{user.ResetCode}/{user.Id}?utm_source=mail");
            Assert.Contains("== ResetPasswordPage", reset);
            host.Screen("type New password New0pass1");
            host.Screen("type Confirm the new password New0pass1");
            host.Screen("tap Reset");
            host.Screen("answer OK");
            Assert.IsType<LoginPage>(AppHost.CurrentPage);

            // After the reset the old password is refused.
            Assert.Contains("!! alert", SignIn(host, "ann@x.example", Password));
            host.Screen("answer OK");
            SignIn(host, "ann@x.example", "New0pass1");
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);
        }

        [Fact]
        public void ResumeAfterTheTokenExpiredSignsOut()
        {
            // No server is needed: the app starts signed in because the token is written into
            // Settings directly.
            using var host = new AppHost();
            Settings.IsFirstTime = false;
            Settings.UserAuthToken = "expiring";
            // The token is valid for a minute at launch, so the menu opens. It is then set a
            // minute into the past, so resume finds it expired.
            Settings.UserAuthTokenExpiration = DateTime.Now.AddMinutes(1);
            host.Launch();
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);
            Settings.UserAuthTokenExpiration = DateTime.Now.AddMinutes(-1);

            host.Screen("sleep");
            var shown = host.Screen("resume");

            Assert.Contains("== LoginPage", shown);
            Assert.Equal(string.Empty, Settings.UserAuthToken);
        }
    }
}

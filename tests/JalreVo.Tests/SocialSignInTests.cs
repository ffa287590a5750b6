/*
 * Covers sign-in with the social provider buttons against an in-process server. Each button raises
 * a prompt: answering with an e-mail signs in as that account, Cancel abandons the attempt, and
 * answering Sign in ends in an error alert. A new e-mail creates a user with no password and opens
 * the set-password page on top of the menu shell. An e-mail whose user already has a password goes
 * straight to the agreements. SignedOut clears IsFirstTime before Launch, so each test starts on
 * the login page with the server running.
 */
using System.Linq;
using JalreVo.Helpers;
using JalreVo.Views;
using JalreVoApi;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// Sign-in with Facebook, Google and LinkedIn through the sign-in stand-in, which asks on the
    /// screen for the account's e-mail, and the set-password step for a social user.
    /// </summary>
    public class SocialSignInTests
    {
        private static Store StoreOf(AppHost host) => host.Server.Services.GetRequiredService<Store>();

        private static AppHost SignedOut()
        {
            var host = new AppHost(withServer: true);
            Settings.IsFirstTime = false;
            host.Launch();
            return host;
        }

        [Theory]
        [InlineData("Sign in with Facebook")]
        [InlineData("Sign in with Google")]
        [InlineData("Sign in with LinkedIn")]
        public void EachSocialButtonSignsANewUserInAndOpensHome(string button)
        {
            using var host = SignedOut();

            // The prompt asks for the account's e-mail; the typed answer decides which user signs
            // in.
            Assert.Contains("!! prompt", host.Screen("tap " + button));
            var shown = host.Screen("answer ann@x.example");

            Assert.Contains("== ResetPasswordPage", shown);
            Assert.Contains(AppResources.SetPasswordTitle, shown);
            Assert.NotEmpty(Settings.UserAuthToken);
            var user = Assert.Single(StoreOf(host).Users);
            Assert.Equal("ann@x.example", user.Email);
            // A user created by social sign-in has no password yet, which is why ResetPasswordPage
            // opens with the set-password title.
            Assert.False(user.HasPassword);
            // The menu shell is already the main page, with the set-password page shown over it.
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);

            // Cancel skips setting a password and shows the agreements, with HomePage at the top
            // of the detail navigation stack.
            Assert.Contains("== AgreementsPage", host.Screen("tap Cancel"));
            Assert.IsType<HomePage>(((FlyoutPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last());
        }

        [Fact]
        public void CancellingOrFailingTheProviderSignInStaysOnLoginWithNoToken()
        {
            using var host = SignedOut();

            host.Screen("tap Sign in with Facebook");
            Assert.Contains("== LoginPage", host.Screen("answer Cancel"));
            // After Cancel, no alert or prompt is left on screen.
            Assert.DoesNotContain("!! ", host.Screen("show"));

            host.Screen("tap Sign in with Google");
            // Answering Sign in ends in an error alert, and the app stays on LoginPage.
            Assert.Contains("!! alert \"" + AppResources.ErrorTitle + "\"", host.Screen("answer Sign in"));
            Assert.IsType<LoginPage>(AppHost.CurrentPage);

            // Neither attempt stores a token or creates a user.
            Assert.Equal(string.Empty, Settings.UserAuthToken);
            Assert.Empty(StoreOf(host).Users);
        }

        [Fact]
        public void SetPasswordForASocialUserThenEmailSignInWorks()
        {
            using var host = SignedOut();
            host.Screen("tap Sign in with LinkedIn");
            host.Screen("answer ann@x.example");

            host.Screen("type New password Passw0rd1");
            host.Screen("type Confirm the new password Passw0rd1");
            Assert.Contains(AppResources.PasswordSetSuccessMessage, host.Screen("tap Set"));
            // OK on the success message goes on to the agreements.
            Assert.Contains("== AgreementsPage", host.Screen("answer OK"));
            Assert.True(StoreOf(host).Users.Single().HasPassword);

            // Clearing the token and launching again returns to login. The e-mail sign-in that
            // follows proves the new password was stored.
            Settings.UserAuthToken = string.Empty;
            host.Launch();
            host.Screen("type Email ann@x.example");
            host.Screen("type Password Passw0rd1");
            Assert.Contains("== AgreementsPage", host.Screen("tap Log in"));
            Assert.NotEmpty(Settings.UserAuthToken);
        }

        [Fact]
        public void SocialSignInOfAUserWithAPasswordOpensHomeWithoutAskingForOne()
        {
            using var host = SignedOut();
            var user = new User { Email = "ann@x.example" };
            Store.SetPassword(user, "Passw0rd1");
            StoreOf(host).Users.Add(user);

            host.Screen("tap Sign in with Facebook");

            Assert.Contains("== AgreementsPage", host.Screen("answer ann@x.example"));
            // Assert.Same shows that the existing user was reused and no second user was added.
            Assert.Same(user, Assert.Single(StoreOf(host).Users));
        }
    }
}

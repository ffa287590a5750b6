/*
 * Exercises the profile flows against an in-process server. SignedIn seeds the Store with a user
 * who has a known password, clears the first-run flag, launches and signs in through the login
 * screen. OpenProfile then runs the side menu's NavigateCommand for the profile entry. Tests type
 * and tap on the text screen, then check both the rendered text and the User object in the Store,
 * which the server updates in place. Profile reads the current page's view model, so it is valid
 * only while UserProfilePage is showing. Calling Launch again on the same host checks that changes
 * survive a restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using FFImageLoading.Forms;
using JalreVo.Controls;
using JalreVo.Helpers;
using JalreVo.ViewModels;
using JalreVo.Views;
using JalreVoApi;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// The profile jobs: the signed-in user opens Profile from the side menu and works from there.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// The seeded user's password. The password tests type it as the current password, then
        /// check that it still works or is now refused.
        /// </summary>
        private const string Password = "Passw0rd1";

        /// <summary>
        /// Takes the server's Store from its service container, so users and agreements added here
        /// are what the app reads over HTTP.
        /// </summary>
        private static Store StoreOf(AppHost host) => host.Server.Services.GetRequiredService<Store>();

        /// <summary>
        /// A registered user (as RegisterPage leaves one), signed in on the login screen.
        /// </summary>
        private static (AppHost Host, User User) SignedIn()
        {
            // withServer starts the back end, so the app's calls reach this Store.
            var host = new AppHost(withServer: true);
            var user = new User
            {
                Email = "ann@x.example", Firstname = "Ann", Surname = "Lee", Occupation = "Baker",
                CountryId = PersonBaseViewModel.USAId, StateName = "Texas", Region = "Austin", PhoneNumber = "5125550100",
            };
            // Gives the user a stored password, so the login below and Store.CheckPassword can
            // match it.
            Store.SetPassword(user, Password);
            StoreOf(host).Users.Add(user);
            // Clearing the first-run flag skips the quick tour, so Launch lands on the login
            // screen where SignIn types.
            Settings.IsFirstTime = false;
            host.Launch();
            SignIn(host, Password);
            return (host, user);
        }

        private static string SignIn(AppHost host, string password)
        {
            host.Screen("type Email ann@x.example");
            host.Screen("type Password " + password);
            return host.Screen("tap Log in");
        }

        /// <summary>
        /// A side menu entry, run as tapping it runs it.
        /// </summary>
        private static string Menu(AppHost host, string pageName)
        {
            // Runs the menu command directly instead of opening the flyout. Single throws unless
            // exactly one item has the given PageName. The password test passes null to pick the
            // item that has no page name, after which the login screen shows.
            var menu = (MasterDetailMenuPageViewModel)((FlyoutPage)Application.Current.MainPage).Flyout.BindingContext;
            menu.NavigateCommand.Execute(menu.MasterPageItems.Single(i => i.PageName == pageName));
            return host.Screen("show");
        }

        private static string OpenProfile(AppHost host) => Menu(host, NavigationConstants.UserProfile);

        private static UserProfilePageViewModel Profile => (UserProfilePageViewModel)AppHost.CurrentPage.BindingContext;

        [Fact]
        public void ProfileShowsTheRegisteredUserAndCountsTheirAgreements()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            var other = new User { Email = "bob@x.example" };
            // A local helper that stores an agreement with the given name, status and member ids.
            // It returns the agreement so the caller can attach responsibilities to it.
            Agreement Agreement(string name, int status, params User[] members)
            {
                var agreement = new Agreement { Name = name, Status = status };
                agreement.MemberIds.AddRange(members.Select(m => m.Id));
                StoreOf(host).Agreements.Add(agreement);
                return agreement;
            }
            // Bike, Loan and Old include the user, and Not mine does not. Only Bike, with status
            // 1, gets a responsibility for the user.
            Agreement("Bike", 1, user, other).Responsibilities[user.Id] = new() { "Deliver bike" };
            Agreement("Loan", 4, user, other);
            Agreement("Old", 5, user);
            Agreement("Not mine", 1, other);

            var shown = OpenProfile(host);

            Assert.Contains("== UserProfilePage", shown);
            foreach (var text in new[] { "Ann Lee", "Baker", "ann@x.example", "Austin, Texas" })
            {
                Assert.Contains(text, shown);
            }
            // Of the three agreements with the user, the profile counts 2 and 1 by status and
            // lists only Bike as active. Not mine is left out of every figure.
            Assert.Equal(2, Profile.AgreementsCounter);
            Assert.Equal(1, Profile.ExecutedCounters);
            Assert.Equal(new[] { "Bike" }, Profile.UserProfileGetRequest.ActiveBonds);
            Assert.Equal(new[] { "Deliver bike" }, Profile.UserProfileGetRequest.Responsibilities);
        }

        [Fact]
        public void EditedNameOccupationCityAndPhotoShowOnTheNextLaunch()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            // The photo file goes in the host's data folder. The media plugin returns it through
            // PhotoPath when the picker is answered.
            var photo = Path.Combine(host.DataFolder, "me.png");
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
            // CrossMedia.PhotoPath is static, so the finally block resets it to null and keeps
            // later tests from picking this file.
            CrossMedia.PhotoPath = photo;
            try
            {
                OpenProfile(host);
                host.Screen("tap Edit");
                // Edit shows a set of options, and editProfile is the one that opens the edit
                // page.
                Assert.Contains("== EditProfilePage", host.Screen("tap editProfile"));
                host.Screen("type First name Anna");
                host.Screen("type Occupation Chef");
                host.Screen("type City Dallas");
                host.Screen("tap profileImage");
                // Answers the sheet raised by tapping the image. The photo then comes from
                // PhotoPath.
                host.Screen("answer Pick a photo");
                Assert.Contains(AppResources.UpdateSuccessUserProfileTitle, host.Screen("tap Save changes"));
            }
            finally
            {
                CrossMedia.PhotoPath = null;
            }
            Assert.Equal(("Anna", "Chef", "Dallas"), (user.Firstname, user.Occupation, user.Region));

            // A second Launch on the same host loads the profile again from the back end. This
            // shows the edits were stored on the server, not only kept on screen.
            host.Launch();
            var shown = OpenProfile(host);

            Assert.Contains("Anna Lee", shown);
            Assert.Contains("Chef", shown);
            Assert.Contains("Dallas, Texas", shown);
            // Finds the CachedImage by walking the layout: the page's StackLayout, then the
            // UserProfile view's ScrollView and its StackLayout. Changing either layout breaks
            // this walk.
            var profileView = ((StackLayout)((ContentPage)AppHost.CurrentPage).Content).Children.OfType<Views.ContentViews.UserProfile>().Single();
            var picture = ((StackLayout)((ScrollView)profileView.Content).Content).Children.OfType<CachedImage>().Single();
            var url = ((UriImageSource)picture.Source).Uri;
            Assert.Equal(user.ProfilePicture, url.ToString());
            // The bytes downloaded from the picture URL must equal the bytes written to the file,
            // so the upload reached the server intact.
            Assert.Equal(File.ReadAllBytes(photo), new HttpClient().GetByteArrayAsync(url).Result);
        }

        [Fact]
        public void ChangedPasswordWorksAtTheNextSignIn()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            OpenProfile(host);
            host.Screen("tap Edit");
            host.Screen("tap changePassword");
            host.Screen("type Current password " + Password);
            host.Screen("type New password New0pass1");
            host.Screen("type Confirm the new password New0pass1");

            Assert.Contains(AppResources.PasswordChangedTitle, host.Screen("tap Change"));
            Assert.Contains("== UserProfilePage", host.Screen("tap Done"));

            // Selecting the item without a page name leaves the app on the login screen for the
            // sign-ins below.
            Menu(host, null);
            // The old password is now refused with an alert, which must be answered before the
            // next attempt.
            Assert.Contains("!! alert", SignIn(host, Password));
            host.Screen("answer OK");
            SignIn(host, "New0pass1");
            // The main page becoming MasterDetailMenuPage shows that sign-in with the new password
            // succeeded.
            Assert.IsType<MasterDetailMenuPage>(Application.Current.MainPage);
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPasswordAndAMismatchedConfirmation()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            OpenProfile(host);
            host.Screen("tap Edit");
            host.Screen("tap changePassword");
            host.Screen("type Current password Wrong0pass");
            host.Screen("type New password New0pass1");
            host.Screen("type Confirm the new password New0pass1");

            // The alert shows the error title followed by the server's message, Incorrect
            // password.
            Assert.Contains("!! alert \"" + AppResources.ErrorTitle + "\": Incorrect password.", host.Screen("tap Change"));
            host.Screen("answer OK");

            host.Screen("type Current password " + Password);
            // Only the confirmation changes, so it no longer matches New0pass1 and the page must
            // refuse it.
            host.Screen("type Confirm the new password New0pass2");
            Assert.Contains(AppResources.ChangePasswordMustMatchError, host.Screen("tap Change"));
            host.Screen("answer OK");

            Assert.IsType<ChangePasswordPage>(AppHost.CurrentPage);
            // The page stays open and the stored password is unchanged after both refusals.
            Assert.True(Store.CheckPassword(user, Password));
        }

        [Fact]
        public void SignatureDrawnOnThePadIsUploadedAndShownOnTheProfile()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            OpenProfile(host);
            host.Screen("tap Edit");
            host.Screen("tap editSignature");
            // Dragging from 0,0 to 110,30 draws a stroke on the pad, so there is a signature to
            // save.
            Assert.Contains("[drag signaturePad]", host.Screen("drag signaturePad 0,0 110,30"));

            var shown = host.Screen("tap Save");

            Assert.Contains("toast: " + AppResources.SignatureUpdateSuccess, shown);
            Assert.Contains("== UserProfilePage", shown);
            // The profile view model shows the same URL the Store saved, and the file downloaded
            // from it must start with these four bytes.
            Assert.Equal(user.Signature, Profile.Signature);
            var png = new HttpClient().GetByteArrayAsync(user.Signature).Result;
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4));
        }

        [Fact]
        public void ChangedSecretQuestionAndAnswerAreHeldByTheBackEnd()
        {
            var (host, user) = SignedIn();
            using var _ = host;
            OpenProfile(host);
            host.Screen("tap Edit");
            host.Screen("tap changeSecretQuestion");
            // Picks entry 2 of the question picker; the assertion below expects it to be
            // MovieQuestion.
            host.Screen("pick questionPicker 2");
            host.Screen("type Answer Casablanca");

            Assert.Contains(AppResources.SecretQuestionChangedTitle, host.Screen("tap Change"));
            Assert.Equal((AppResources.MovieQuestion, "Casablanca"), (user.SecretQuestion, user.SecretAnswer));
            // Done returns to a page that shows the newly chosen question.
            Assert.Contains(AppResources.MovieQuestion, host.Screen("tap Done"));
        }
    }
}

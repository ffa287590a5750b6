/*
 * Feeds outside events into a signed-in app. The push and pushopen screen commands deliver
 * notification data as key=value pairs, and link delivers an app link. AddAgreement writes an
 * agreement straight into the back-end Store, so the app shows it only after something reloads the
 * list. The tests use this to tell whether a push caused a refresh.
 */
using System;
using JalreVo.Helpers;
using JalreVo.Views;
using JalreVoApi;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// What reaches the running app from outside: push messages and app links.
    /// </summary>
    public class PushTests
    {
        /// <summary>
        /// Makes Settings.UserId both the creator and a member, so the agreement belongs to the
        /// signed-in user.
        /// </summary>
        private static void AddAgreement(AppHost host, string name)
        {
            var store = AgreementsTests.StoreOf(host);
            var agreement = new Agreement { CreatorId = Settings.UserId, Name = name };
            agreement.MemberIds.Add(Settings.UserId);
            store.Agreements.Add(agreement);
        }

        [Fact]
        public void AgreementsPushShowsItsMessageAndRefreshesTheList()
        {
            // Passing a name seeds one agreement that the list shows from the start.
            using var host = AgreementsTests.SignedIn("Buy my bike");
            AddAgreement(host, "Walk the dog");

            // A push of type agreements shows its message as a toast and reloads the list, so the
            // agreement added above appears.
            var shown = host.Screen("push type=agreements message=Hello");

            Assert.Contains("(toast: Hello)", shown);
            Assert.Contains("Walk the dog", shown);
        }

        [Fact]
        public void PushWithoutATypeDoesNothing()
        {
            using var host = AgreementsTests.SignedIn("Buy my bike");
            AddAgreement(host, "Walk the dog");

            // Without a type the push is ignored: no toast appears and the list keeps its old
            // contents.
            var shown = host.Screen("push message=Hello");

            Assert.DoesNotContain("toast", shown);
            Assert.DoesNotContain("Walk the dog", shown);
        }

        [Fact]
        public void TappedContactsPushOpensThePeopleTab()
        {
            using var host = AgreementsTests.SignedIn();

            // pushopen acts as a tap on the notification, and type contacts must select the People
            // tab of HomePage.
            host.Screen("pushopen type=contacts");

            Assert.IsType<PeoplePage>(((HomePage)AppHost.CurrentPage).CurrentPage);
        }

        [Fact]
        public void InviteLinkOpensTheActivityTabWhenSignedInElseTheLoginPage()
        {
            using var host = AgreementsTests.SignedIn();

            host.Screen("link https://app.jalrevo.example/invite");
            Assert.IsType<ActivityPage>(((HomePage)AppHost.CurrentPage).CurrentPage);

            // With the token cleared, the same link must open the login page instead of the
            // Activity tab.
            Settings.UserAuthToken = string.Empty;
            host.Screen("link https://app.jalrevo.example/invite");
            Assert.IsType<LoginPage>(AppHost.CurrentPage);
        }
    }
}

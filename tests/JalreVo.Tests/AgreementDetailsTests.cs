/*
 * Walks an agreement through its life on the text screen. It covers opening the details from a
 * row, a link or a push, publishing, agreeing with a signature, countering, leaving and
 * suspending, and reading the history log and the timesheet. A last test calls the endpoints
 * directly to check that steps out of turn are refused. WithBob, PublishedForBob and SignInAs are
 * the shared setup, used in that order: WithBob seeds two members who can log in, and
 * PublishedForBob publishes as Ann, then switches the app to Bob. Statuses are asserted on the
 * Store's Agreement objects, which the server updates in place.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using JalreVo.Controls;
using JalreVo.Helpers;
using JalreVo.ViewModels;
using Xamarin.Forms;
using JalreVoApi;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// An agreement's details and its life (publish, agree, counter, leave, suspend), its history
    /// log and timesheet, on the text screen against the stand-in back end.
    /// </summary>
    public class AgreementDetailsTests
    {
        /// <summary>
        /// Both users get this password, so SignInAs can log either of them in.
        /// </summary>
        private const string Password = "Passw0rd1";

        /// <summary>Ann's "Buy my bike" with Bob, who has accepted, as its second member; both can log in.</summary>
        internal static (AppHost Host, Store Store, Agreement Agreement, User Bob) WithBob()
        {
            var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            // Bob's email is confirmed and he is a member from the start, so no invite step is
            // needed.
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe", CountryId = PersonBaseViewModel.USAId, EmailConfirmed = true };
            Store.SetPassword(bob, Password);
            // Ann is the first user that SignedIn created. She gets the same password and a
            // confirmed email so she can log back in after Bob.
            Store.SetPassword(store.Users[0], Password);
            store.Users[0].EmailConfirmed = true;
            store.Users.Add(bob);
            store.Agreements[0].MemberIds.Add(bob.Id);
            return (host, store, store.Agreements[0], bob);
        }

        /// <summary>Signs out through the menu and logs in as the given user.</summary>
        internal static string SignInAs(AppHost host, User user)
        {
            // Signing out leads to the login page, whose Email and Password fields are filled
            // next. The screen shown after "Log in" is returned.
            host.Screen("menu");
            host.Screen("tap " + AppResources.MenuSignOut);
            host.Screen("type Email " + user.Email);
            host.Screen("type Password " + Password);
            return host.Screen("tap Log in");
        }

        /// <summary>Ann publishes; Bob signs in and opens the agreement.</summary>
        internal static string PublishedForBob(AppHost host, User bob)
        {
            // This expects the app on the agreements list as Ann. Publish runs from her details
            // page, and the final tap returns Bob's view of the same agreement.
            host.Screen("tap Buy my bike");
            host.Screen("tap " + AppResources.PublishButton);
            SignInAs(host, bob);
            return host.Screen("tap Buy my bike");
        }
        [Fact]
        public void TappingARowALinkOrAPushOpensTheAgreementsDetails()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog");
            var store = StoreOf(host);
            store.Agreements[0].Description = "Ann sells her bike";
            store.Agreements[1].Description = "Ann walks the dog";

            // An untouched agreement shows DRAFTED, and Edit opens the canvas.
            var shown = host.Screen("tap Buy my bike");
            Assert.Contains("== AgreementDetailsPage", shown);
            Assert.Contains("Ann sells her bike", shown);
            Assert.Contains("DRAFTED", shown);
            Assert.Contains("== AgreementCanvasPage", host.Screen("tap Edit"));

            // A link carrying the second agreement's id opens its details, and a push with type
            // agreements and agreement_id opens the first agreement's details.
            Assert.Contains("Ann walks the dog", host.Screen($"link https://app.jalrevo.example/agreementDetails/{store.Agreements[1].Id}"));
            shown = host.Screen($"pushopen type=agreements agreement_id={store.Agreements[0].Id}");
            Assert.Contains("== AgreementDetailsPage", shown);
            Assert.Contains("Ann sells her bike", shown);

            // With the token cleared, the same link lands on the login page instead of the
            // details.
            Settings.UserAuthToken = string.Empty;
            Assert.Contains("== LoginPage", host.Screen($"link https://app.jalrevo.example/agreementDetails/{store.Agreements[1].Id}"));
        }
    
        [Fact]
        public void PublishedBothMembersAgreeAndItIsActive()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;

            // Once published, Bob sees WAITING and the agreement status is 2, which the list
            // tests' comment names as waiting.
            var waiting = PublishedForBob(host, bob);
            Assert.Contains("WAITING", waiting);
            Assert.Equal(2, agreement.Status);

            // Bob has no signature yet, so confirming Agree shows the missing-signature error, and
            // OK takes him to the signature page. His own status is still 4, so the failed attempt
            // changed nothing.
            host.Screen("tap " + AppResources.AgreeButton);
            Assert.Contains(AppResources.AgreementDetailsAgreeMissingSignatureError, host.Screen("answer " + AppResources.YesButton));
            Assert.Contains("== EditSignaturePage", host.Screen("answer " + AppResources.OkAlertButton));
            Assert.Equal(4, agreement.StatusOf(bob.Id));
            // A drag across the pad draws a stroke. Save then asks for the agree confirmation, and
            // Yes shows the agreed page and sets Bob's status to 1.
            host.Screen("drag signaturePad 0,0 110,30");
            Assert.Contains(AppResources.AgreeToAgreementConfirmation, host.Screen("tap Save"));
            Assert.Contains("== AgreedAgreementPage", host.Screen("answer " + AppResources.YesButton));
            Assert.Equal(1, agreement.StatusOf(bob.Id));
            // The agreement stays WAITING because Ann has not signed yet.
            Assert.Contains("WAITING", host.Screen("back"));

            // Ann's signature is set in the store, so her Sign goes through without the signature
            // page.
            store.Users[0].Signature = "http://127.0.0.1/ann.png";
            SignInAs(host, store.Users[0]);
            host.Screen("tap Buy my bike");
            host.Screen("tap " + AppResources.SignButton);
            host.Screen("answer " + AppResources.YesButton);
            var active = host.Screen("back");

            // With both members signed, the status is 1 and the page shows the activation date in
            // DateTime.ToString form, which follows the current culture.
            Assert.Contains("ACTIVE", active);
            Assert.Equal(1, agreement.Status);
            Assert.Contains(agreement.ActivatedDate.DateTime.ToString(), active);
        }

        [Fact]
        public void AMemberCountersWithAReasonAndTheOwnerPublishesAgain()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            PublishedForBob(host, bob);

            // Send with no reason shows the required-field alert and leaves the status at 2.
            Assert.Contains("== CounterAgreementPage", host.Screen("tap " + AppResources.CounterButton));
            Assert.Contains(AppResources.FielTextRequired, host.Screen("tap " + AppResources.SendButton));
            host.Screen("answer " + AppResources.OkAlertButton);
            Assert.Equal(2, agreement.Status);
            host.Screen("type CounterDescription The price is too high");
            // With a reason, the agreement's status becomes 4 and Bob's becomes 3.
            Assert.Contains(AppResources.CounterAgreementDoneTitle, host.Screen("tap " + AppResources.SendButton));
            Assert.Equal((4, 3), (agreement.Status, agreement.StatusOf(bob.Id)));

            SignInAs(host, store.Users[0]);
            var countered = host.Screen("tap Buy my bike");
            // Ann sees COUNTERED. Publishing again brings back WAITING, status 2, and resets Bob's
            // status to 4.
            Assert.Contains("COUNTERED", countered);
            Assert.Contains("WAITING", host.Screen("tap " + AppResources.PublishButton));
            Assert.Equal((2, 4), (agreement.Status, agreement.StatusOf(bob.Id)));
        }

        [Fact]
        public void AMemberLeavesAndTheOwnerSuspendsAnActiveAgreement()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            PublishedForBob(host, bob);

            // LEAVE and Yes take Bob back to a list without the agreement and remove him from the
            // members, so only Ann is left.
            host.Screen("tap LEAVE");
            var left = host.Screen("answer " + AppResources.YesButton);
            Assert.Contains("== AgreementsPage", left);
            Assert.DoesNotContain("Buy my bike", left);
            Assert.Equal(new[] { store.Users[0].Id }, agreement.MemberIds);

            // Setting status 1 in the store makes the agreement active without the signing steps.
            // Ann then suspends it, which sets status 7, shown as SUSPENDED.
            agreement.Status = 1;
            SignInAs(host, store.Users[0]);
            host.Screen("tap Buy my bike");
            host.Screen("tap SUSPEND");
            Assert.Contains("== AgreementsPage", host.Screen("answer " + AppResources.YesButton));
            Assert.Equal(7, agreement.Status);
            Assert.Contains("SUSPENDED", host.Screen("tap Buy my bike"));
        }

        [Fact]
        public void TheHistoryLogListsEachChangeAndTheTimesheetCountsThem()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            bob.Signature = "http://127.0.0.1/bob.png";
            PublishedForBob(host, bob);
            host.Screen("tap " + AppResources.CounterButton);
            host.Screen("type CounterDescription Later please");
            host.Screen("tap " + AppResources.SendButton);
            SignInAs(host, store.Users[0]);
            host.Screen("tap Buy my bike");
            host.Screen("tap " + AppResources.PublishButton);

            var log = host.Screen("tap History");
            Assert.Contains("== HistoryDetailsPage", log);
            // Log entries are the indented lines, in the order of the steps above: publish,
            // counter, publish again.
            var entries = log.Split('\n').Where(l => l.StartsWith("  ")).ToArray();
            Assert.Equal(3, entries.Length);
            Assert.Contains("Ann Lee published the agreement", entries[0]);
            Assert.Contains("Bob Roe countered: Later please", entries[1]);
            Assert.Contains("Ann Lee published the agreement", entries[2]);
            // Choosing the second entry shows its text on the second line of the screen.
            var chosen = host.Screen("item HistoryList 2");
            Assert.Equal("Bob Roe countered: Later please", chosen.Split('\n')[1]);

            host.Screen("back");
            var timesheet = host.Screen("tap Timesheet");
            Assert.Contains("== AgreementTimesheetPage", timesheet);
            // Add-ons, the board's messages (the three changes leave one each) and counters, then Bob's one answer.
            Assert.Contains("0\n3\n1\n", timesheet);
            // The list holds one row, Bob's answer, at 0 min.
            Assert.Contains("[list] 1 items\n  1. 0 min", timesheet);
        }

        [Fact]
        public void PublishingWithOneMemberIsRefusedAndAPendingInviteeDoesNotCount()
        {
            using var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            var agreement = store.Agreements[0];

            host.Screen("tap Buy my bike");
            // With Ann as the only member, Publish shows an error alert.
            Assert.Contains(AppResources.AgreementCanvasPublishError, host.Screen("tap " + AppResources.PublishButton));
            host.Screen("answer " + AppResources.OkAlertButton);
            // The invite is added straight to the store, and the page is reopened so it reloads.
            // The invite is still pending, so the second try shows the same error as a toast and
            // the status stays 6.
            store.Invites.Add(new Invite { AgreementId = agreement.Id, InviterId = agreement.CreatorId, Email = "bob@x.example" });
            host.Screen("back");
            host.Screen("tap Buy my bike");

            Assert.Contains("(toast: " + AppResources.AgreementCanvasPublishError + ")", host.Screen("tap " + AppResources.PublishButton));
            Assert.Equal(6, agreement.Status);
        }

        /// <summary>
        /// The rules the life rests on: only the creator publishes and suspends, only a member
        /// awaiting a signature agrees or counters, a counter needs a reason, and the creator
        /// cannot leave.
        /// </summary>
        [Fact]
        public void TheBackEndRefusesStepsOutOfTurn()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            var ann = store.Users[0];
            // Both users have signatures, so any refused Agree below is refused for the step's
            // order, not for a missing signature.
            bob.Signature = ann.Signature = "http://127.0.0.1/signature.png";
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            // Post sends a POST with no body and the user's bearer token, and returns only the
            // status code.
            HttpStatusCode Post(string path, User user)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, path);
                request.Headers.Add("Authorization", "Bearer " + store.IssueToken(user).Value);
                return client.SendAsync(request).Result.StatusCode;
            }

            // Bob's Agree before publishing is a Conflict, and his Publish is Forbidden. Ann's
            // first Publish succeeds, and a second one is a BadRequest.
            Assert.Equal(HttpStatusCode.Conflict, Post($"/api/UserAgreements/{agreement.Id}/Agree", bob));
            Assert.Equal(HttpStatusCode.Forbidden, Post($"/api/Agreements/{agreement.Id}/Publish", bob));
            Assert.Equal(HttpStatusCode.OK, Post($"/api/Agreements/{agreement.Id}/Publish", ann));
            Assert.Equal(HttpStatusCode.BadRequest, Post($"/api/Agreements/{agreement.Id}/Publish", ann));
            // The reason "%20" decodes to a single space, so it counts as no reason.
            Assert.Equal(HttpStatusCode.BadRequest, Post($"/api/UserAgreements/Counter?AgreementId={agreement.Id}&Reason=%20", bob));
            // After Bob agrees, his counter is a Conflict.
            Assert.Equal(HttpStatusCode.OK, Post($"/api/UserAgreements/{agreement.Id}/Agree", bob));
            Assert.Equal(HttpStatusCode.Conflict, Post($"/api/UserAgreements/Counter?AgreementId={agreement.Id}&Reason=No", bob));
            // Disagree from Ann, the creator, is a BadRequest, and Bob cannot suspend.
            Assert.Equal(HttpStatusCode.BadRequest, Post($"/api/UserAgreements/{agreement.Id}/Disagree", ann));
            Assert.Equal(HttpStatusCode.Forbidden, Post($"/api/Agreements/{agreement.Id}/Suspend", bob));
            // Only the successful calls left a mark: the agreement is still 2, Bob is 1 after
            // agreeing, and Ann is still 4.
            Assert.Equal((2, 1, 4), (agreement.Status, agreement.StatusOf(bob.Id), agreement.StatusOf(ann.Id)));
        }
    }
}

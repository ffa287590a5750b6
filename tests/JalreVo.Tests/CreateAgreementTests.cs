/*
 * Runs agreement creation and party management through the text screen and checks the server store
 * after each step. Open reaches pages that have no tap path from the current screen: it reads the
 * current view model's non-public NavigationService by reflection, navigates with an agreement
 * response under the given key, and returns the next screen. WithBob adds a registered second
 * party to the first agreement directly in the store. The last test calls the API directly to
 * check what the server refuses.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using JalreVo.Models.Requests;
using JalreVo.ViewModels;
using JalreVoApi;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// Creating an agreement and managing its parties, on the text screen against the stand-in back end.
    /// </summary>
    public class CreateAgreementTests
    {
        /// <summary>
        /// Opens a page of the agreement from the current page, with the parameter its caller hands
        /// on: the details page opens the canvas with "Agreement", a new agreement's details page
        /// takes "CreateAgreement".
        /// </summary>
        internal static string Open(AppHost host, string page, string key, Agreement agreement)
        {
            // The property is read through BaseViewModel, so the current page's binding context
            // must derive from it.
            var viewModel = AppHost.CurrentPage.BindingContext;
            var navigation = (INavigationService)typeof(BaseViewModel).GetProperty("NavigationService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewModel);
            // Only the agreement's Id and Name are filled in, with IsOwner set to true.
            var parameters = new NavigationParameters { { key, new AgreementGetResponse { Id = agreement.Id, Name = agreement.Name, IsOwner = true } } };
            // Navigation is queued on the main thread and not awaited here; the screen read next
            // is expected to show the new page.
            Device.BeginInvokeOnMainThread(async () => await navigation.NavigateAsync(page, parameters));
            return host.Screen("show");
        }

        /// <summary>Ann's agreement "Buy my bike" with Bob, a registered user, as its second party.</summary>
        private static (AppHost Host, Agreement Agreement, User Bob) WithBob()
        {
            var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            // The first and last names are set so lists print the full name the later asserts
            // match.
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe", CountryId = PersonBaseViewModel.USAId };
            store.Users.Add(bob);
            // Adding the id to MemberIds makes the user a party directly, without an invite.
            store.Agreements[0].MemberIds.Add(bob.Id);
            return (host, store.Agreements[0], bob);
        }

        [Fact]
        public void CreateAnAgreementWithNameDescriptionAndDates()
        {
            using var host = SignedIn();
            var store = StoreOf(host);
            host.Screen("tap Add");
            host.Screen("tap EditAgreement");
            // Typing a letter and then clearing the field makes the name-required message appear
            // beside it.
            host.Screen("type Name x");

            Assert.Contains("! " + AppResources.AgreementNameRequired, host.Screen("type Name"));
            // Save with no name shows the required-fields alert and creates nothing.
            Assert.Contains(AppResources.AgreementRequiredFieldsError, host.Screen("tap Save"));
            Assert.Empty(store.Agreements);

            host.Screen("answer " + AppResources.OkAlertButton);
            host.Screen("type Name Buy my bike");
            host.Screen("type Description Ann sells Bob her bike");
            host.Screen("tap Save");
            // The dates are set on the page Save opens; Next then shows the details page with the
            // range.
            host.Screen("date StartDate 2026-05-01");
            host.Screen("date EndDate 2026-05-03");
            var details = host.Screen("tap Next");

            Assert.Contains("== CreateAgreementDetailsPage", details);
            Assert.Contains("2026-05-01 - 2026-05-03", details);
            var agreement = Assert.Single(store.Agreements);
            Assert.Equal(("Buy my bike", "Ann sells Bob her bike"), (agreement.Name, agreement.Description));
            // Only the date part of EndDate is compared.
            Assert.Equal(new DateTime(2026, 5, 3), agreement.EndDate.Date);
            // Going back shows the agreement list with the new agreement as row 1.
            Assert.Contains("1. Buy my bike", host.Screen("back"));
        }

        [Fact]
        public void AddAPartyByEmailAndOneFromContacts()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog");
            var store = StoreOf(host);

            // The canvas takes the "Agreement" key and the details page takes "CreateAgreement",
            // as their callers pass them.
            Open(host, "AgreementCanvasPage", "Agreement", store.Agreements[0]);
            host.Screen("tap AddParty");
            host.Screen("tap CreateMember");
            host.Screen("type First name Bob");
            host.Screen("type Last name Roe");
            host.Screen("type Email bob@x.example");
            // Only the signed-in user exists in the store, so the party is invited by email and
            // shows as pending.
            Assert.Contains(AppResources.EmailSent, host.Screen("tap Send invitation"));
            Assert.Contains("Bob Roe | [PENDING]", host.Screen("tap Done"));

            Open(host, "CreateAgreementDetailsPage", "CreateAgreement", store.Agreements[1]);
            host.Screen("tap AddParty");
            // For the second agreement the party is picked from contacts and confirmed with the
            // accept answer.
            host.Screen("tap LoadContact");
            host.Screen("tap Bob Roe");
            Assert.Contains("2. Bob Roe | [PENDING] | [tap] Delete", host.Screen("answer " + AppResources.AcceptAlertButton));

            // One invite is stored per agreement for the same address, in the order they were
            // sent.
            Assert.Equal(new[] { store.Agreements[0].Id, store.Agreements[1].Id }, store.Invites.Where(i => i.Email == "bob@x.example").Select(i => i.AgreementId));
        }

        [Fact]
        public void AMembersResponsibilitiesAreAddedAndDeleted()
        {
            var (host, agreement, bob) = WithBob();
            using var _ = host;

            Open(host, "AgreementCanvasPage", "Agreement", agreement);
            // Tapping a party on the canvas opens that party's profile.
            Assert.Contains("== MemberProfilePage", host.Screen("tap Bob Roe"));
            host.Screen("tap EditResponsibilities");
            host.Screen("tap Add");
            // Two Adds make two entries, addressed as 1 and 2 for typing and deleting.
            host.Screen("tap Add");
            host.Screen("type entry 1 Deliver the bike");
            host.Screen("type entry 2 Pay for it");
            // Deleting the second entry before Done means only the first is saved to the party's
            // responsibilities.
            host.Screen("tap Delete 2");
            var profile = host.Screen("tap " + AppResources.DoneButton);

            Assert.Contains("== MemberProfilePage", profile);
            Assert.Contains("Deliver the bike", profile);
            Assert.DoesNotContain("Pay for it", profile);
            Assert.Equal(new[] { "Deliver the bike" }, agreement.Responsibilities[bob.Id]);

            host.Screen("tap EditResponsibilities");
            // Deleting the last entry saves an empty list; the party's key stays, or the indexer
            // below would throw.
            host.Screen("tap Delete 1");
            Assert.Contains("== MemberProfilePage", host.Screen("tap " + AppResources.DoneButton));
            Assert.Empty(agreement.Responsibilities[bob.Id]);
        }

        [Fact]
        public void RemoveAParty()
        {
            var (host, agreement, _) = WithBob();
            using var __ = host;

            Assert.Contains("2. Bob Roe", Open(host, "CreateAgreementDetailsPage", "CreateAgreement", agreement));
            // Delete removes the second party, leaving only the creator as a member.
            var shown = host.Screen("tap Delete");

            Assert.DoesNotContain("Bob Roe", shown);
            Assert.Equal(new[] { agreement.CreatorId }, agreement.MemberIds);
        }

        [Fact]
        public void EditTheNameAndDatesFromTheCanvas()
        {
            var (host, agreement, _) = WithBob();
            using var __ = host;

            Open(host, "AgreementCanvasPage", "Agreement", agreement);
            // The basic-settings section shows an edit button labelled with the agreement's name.
            Assert.Contains("[tap EditAgreement] Buy my bike", host.Screen("tap " + AppResources.AgreementCanvasBasicSettings));
            host.Screen("tap EditAgreement");
            host.Screen("type Name Sell my bike");
            host.Screen("type Description Bob buys it");
            host.Screen("tap Save");
            host.Screen("date StartDate 2026-06-01");
            host.Screen("date EndDate 2026-06-30");

            // Started from the canvas, the same edit flow returns to the canvas on Next rather
            // than to the details page.
            Assert.Contains("== AgreementCanvasPage", host.Screen("tap Next"));
            Assert.Equal("Sell my bike", agreement.Name);
            Assert.Equal((new DateTime(2026, 6, 1), new DateTime(2026, 6, 30)), (agreement.StartDate.Date, agreement.EndDate.Date));
        }

        /// <summary>
        /// The rules the party jobs rest on: a party is invited once, only the creator removes one
        /// and never themselves, and only the creator changes the basic settings.
        /// </summary>
        [Fact]
        public void TheBackEndRefusesDoubleInvitesAndChangesByOthers()
        {
            var (host, agreement, bob) = WithBob();
            using var _ = host;
            var store = StoreOf(host);
            // The creator is looked up to issue the owner's token for the requests below.
            var ann = store.FindUser(agreement.CreatorId);
            // Uses the host server's first address rather than Config.
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            HttpStatusCode Send(HttpMethod method, string path, User user)
            {
                var request = new HttpRequestMessage(method, path);
                request.Headers.Add("Authorization", "Bearer " + store.IssueToken(user).Value);
                return client.SendAsync(request).Result.StatusCode;
            }

            // Inviting someone who is already a party is a BadRequest, even with the email in a
            // different case.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, $"/api/UserInvites?AgreementId={agreement.Id}&EmailAddress=BOB@x.example", ann));
            // A non-creator can't remove a party, and the creator can't remove themselves.
            Assert.Equal(HttpStatusCode.Forbidden, Send(HttpMethod.Delete, $"/api/userinvites?AgreementId={agreement.Id}&emailAddress=ann@x.example", bob));
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Delete, $"/api/userinvites?AgreementId={agreement.Id}&emailAddress=ann@x.example", ann));
            // A non-creator can't change the basic settings.
            Assert.Equal(HttpStatusCode.Forbidden, Send(HttpMethod.Put, $"/api/Agreements/{agreement.Id}", bob));
            // No request changed the parties or stored an invite.
            Assert.Equal(2, agreement.MemberIds.Count);
            Assert.Empty(store.Invites);
        }
    }
}

/*
 * Drives the Activity tab (notifications and invitations) and the People tab's contacts on the
 * text screen. The Invited helper seeds Ann and Bob into the server's Store and posts Ann's
 * invitations through the HTTP API. It can also sign Bob in through Settings before Launch. Tests
 * then answer invitations by tapping rows or following accept links, and check the screen, the
 * agreements' MemberIds and Ann's notifications. StoreOf and SignedIn come from AgreementsTests
 * through the static using.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using JalreVo.Helpers;
using JalreVoApi;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// The Activity tab (notifications and invitations) and the People tab (contacts), on the text
    /// screen against the stand-in back end.
    /// </summary>
    public class ActivityTests
    {
        /// <summary>
        /// Only Bob gets this password: Ann never signs in through the app, because Send issues her
        /// tokens from the store.
        /// </summary>
        private const string Password = "Passw0rd!";

        /// <summary>
        /// Ann's agreements, to each of which she has invited Bob through the back end; Bob is signed
        /// in when asked, else the app opens on the login page. The invitations' ids, in the
        /// agreements' order.
        /// </summary>
        private static (AppHost Host, Store Store, User Ann, User Bob, string[] Invites) Invited(bool signedIn, params string[] names)
        {
            var host = new AppHost(withServer: true);
            var store = StoreOf(host);
            var ann = new User { Email = "ann@x.example", Firstname = "Ann", Surname = "Lee", EmailConfirmed = true };
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe", EmailConfirmed = true };
            Store.SetPassword(bob, Password);
            store.Users.AddRange(new[] { ann, bob });
            // ToArray runs the lambda at once, so every agreement and invitation exists before
            // Launch.
            var invites = names.Select(name =>
            {
                var agreement = new Agreement { CreatorId = ann.Id, Name = name };
                // Ann is a member of her own agreement from the start; Bob joins only by
                // accepting.
                agreement.MemberIds.Add(ann.Id);
                store.Agreements.Add(agreement);
                // The invitation is posted to the API as Ann rather than put in the store, and the
                // Id in the response's JSON is returned as the invite id.
                var response = Send(host, HttpMethod.Post, $"/api/UserInvites?AgreementId={agreement.Id}&EmailAddress=bob@x.example&FirstName=Bob&Surname=Roe", ann);
                return (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["Id"];
            }).ToArray();
            Settings.IsFirstTime = false;
            if (signedIn)
            {
                // Signs Bob in by writing the settings the app reads at launch, with a
                // store-issued token valid for a day.
                Settings.UserId = bob.Id;
                Settings.UserAuthToken = store.IssueToken(bob).Value;
                Settings.UserAuthTokenExpiration = DateTime.Now.AddDays(1);
            }
            host.Launch();
            return (host, store, ann, bob, invites);
        }

        private static HttpResponseMessage Send(AppHost host, HttpMethod method, string path, User user)
        {
            // Uses a new client per call against the server's first URL, and each request carries
            // a fresh bearer token for the given user.
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            var request = new HttpRequestMessage(method, path);
            request.Headers.Add("Authorization", "Bearer " + StoreOf(host).IssueToken(user).Value);
            return client.SendAsync(request).Result;
        }

        /// <summary>
        /// Builds the tap command for one agreement's invitation row, matching the row by its
        /// visible text.
        /// </summary>
        private static string Row(string name) => "tap Ann Lee Ann Lee invited you to '" + name + "'";

        [Fact]
        public void AnInviteeSeesTheInvitationsDeclinesOneAndAcceptsTheOther()
        {
            var (host, store, ann, bob, _) = Invited(true, "Buy my bike", "Walk the dog");
            // The deconstructed tuple cannot take a using declaration, so the host is disposed
            // through this extra variable.
            using var __ = host;

            var notifications = host.Screen("tap Activity");
            // The tab counts open invitations: two here, one after the decline, and no count once
            // both are answered.
            Assert.Contains("*[tab Activity (2)]*", notifications);
            Assert.Contains("Ann Lee | Ann Lee invited you to 'Buy my bike'", notifications);

            host.Screen("tap Invitations");
            host.Screen(Row("Walk the dog"));
            var declined = host.Screen("tap Decline");
            Assert.Contains("*[tab Activity (1)]*", declined);
            Assert.DoesNotContain("Walk the dog", declined);

            host.Screen(Row("Buy my bike"));
            var accepted = host.Screen("tap Accept");
            Assert.Contains("You have accepted an invitation", accepted);
            Assert.Contains("*[tab Activity]*", accepted);
            Assert.DoesNotContain("You have accepted", host.Screen("tap CloseAcceptedInvitation"));

            var list = host.Screen("tap Agreements");
            Assert.Contains("1. Buy my bike", list);
            Assert.DoesNotContain("Walk the dog", list);
            Assert.Contains("1. Ann Lee", host.Screen("tap Contacts"));
            // Ann gets one notification per answer, in the order Bob gave them.
            Assert.Equal(new[] { "Has declined your invitation to 'Walk the dog'", "Has accepted your invitation to 'Buy my bike'" },
                store.Notifications.Where(n => n.UserId == ann.Id).Select(n => n.Description));
            // The last notification points by ResourceId at the agreement Bob accepted.
            Assert.Equal(store.Agreements[0].Id, store.Notifications.Last().ResourceId);
        }

        [Fact]
        public void AnAcceptLinkAcceptsAtOnceOrAfterSignIn()
        {
            var (host, store, _, bob, invites) = Invited(false, "Buy my bike", "Walk the dog");
            using var __ = host;

            // While Bob is signed out, the link opens the login page and accepts nothing yet.
            Assert.Contains("== LoginPage", host.Screen("link https://app.jalrevo.example/acceptInvite/" + invites[0]));
            Assert.DoesNotContain(bob.Id, store.Agreements[0].MemberIds);
            host.Screen("type Email bob@x.example");
            host.Screen("type Password " + Password);
            // The pending acceptance runs as soon as the sign-in succeeds.
            Assert.Contains("You have accepted an invitation", host.Screen("tap Log in"));
            Assert.Contains(bob.Id, store.Agreements[0].MemberIds);

            host.Screen("tap Agreements");
            // While Bob is signed in, the link opens the Activity page and accepts at once.
            var signedIn = host.Screen("link https://app.jalrevo.example/acceptInvite/" + invites[1]);
            Assert.Contains("== ActivityPage", signedIn);
            Assert.Contains("You have accepted an invitation", signedIn);
            Assert.Contains(bob.Id, store.Agreements[1].MemberIds);
        }

        [Fact]
        public void AddTwoContactsSearchThemAndOpenAProfile()
        {
            using var host = SignedIn();
            var store = StoreOf(host);
            host.Screen("tap Contacts");
            host.Screen("tap Add");
            host.Screen("type First name Cy");
            host.Screen("type Last name Day");
            host.Screen("type Email cy-at-x");
            // The address has no @, so an alert refuses it and no contact is stored.
            Assert.Contains(AppResources.EmailValidation, host.Screen("tap Send invitation"));
            Assert.Empty(store.Contacts);

            host.Screen("answer " + AppResources.OkAlertButton);
            host.Screen("type Email cy@x.example");
            Assert.Contains(AppResources.EmailSent, host.Screen("tap Send invitation"));
            host.Screen("tap Done");
            host.Screen("tap Add");
            host.Screen("type First name Dee");
            host.Screen("type Last name Fox");
            host.Screen("type Email dee@x.example");
            host.Screen("tap Send invitation");
            // Two invitations sent give two contacts, and the search below narrows the list to
            // one.
            Assert.Contains("[list itemList] 2 items", host.Screen("tap Done"));

            var found = host.Screen("type Search Dee");
            Assert.Contains("1. Dee Fox", found);
            Assert.DoesNotContain("Cy Day", found);
            var profile = host.Screen("tap Dee Fox");
            Assert.Contains("== UserContactProfilePage", profile);
            Assert.Contains("Dee Fox", profile);
        }

        /// <summary>
        /// An invitation is answered once, by its invitee, as accepted (1) or declined (3).
        /// </summary>
        [Fact]
        public void TheBackEndRefusesAnswersByOthersTwiceOrWithAnotherStatus()
        {
            var (host, store, ann, bob, invites) = Invited(true, "Buy my bike");
            using var _ = host;
            // Builds the answer path for the only invitation; the status is the last segment.
            string Answer(string status) => $"/api/UserInvites/{invites[0]}/ChangeInvitationStatus/{status}";

            // Ann is not the invitee, so her answer is NotFound.
            Assert.Equal(HttpStatusCode.NotFound, Send(host, HttpMethod.Post, Answer("1"), ann).StatusCode);
            // Status 2 is neither accept (1) nor decline (3), so it is refused.
            Assert.Equal(HttpStatusCode.BadRequest, Send(host, HttpMethod.Post, Answer("2"), bob).StatusCode);
            Assert.Equal(HttpStatusCode.OK, Send(host, HttpMethod.Post, Answer("3"), bob).StatusCode);
            // A second answer after the decline is refused, so Bob stays out and the stored status
            // stays 3.
            Assert.Equal(HttpStatusCode.BadRequest, Send(host, HttpMethod.Post, Answer("1"), bob).StatusCode);
            Assert.DoesNotContain(bob.Id, store.Agreements[0].MemberIds);
            Assert.Equal(3, store.Invites[0].Status);
        }
    }
}

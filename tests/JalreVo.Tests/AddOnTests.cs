/*
 * Drives the add-on flows through the app's text screen against a back end running inside the
 * test: which items the AddMedia sheet offers, filling in and saving the participation tool,
 * reopening a saved tool from the canvas to edit it, and deleting one from the create details
 * page. A last test checks the add-on endpoint over raw HTTP. Each test seeds users and agreements
 * straight into the server's Store, using SignedIn and StoreOf from AgreementsTests and Open from
 * CreateAgreementTests. It then sends screen commands in order. Each command returns the screen as
 * it stands after running, so the assertions check that text and the Store objects that the server
 * changes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using JalreVo.Helpers;
using JalreVoApi;
using Xunit;
using static JalreVo.Tests.AgreementsTests;
using static JalreVo.Tests.CreateAgreementTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// Adding add-ons to an agreement: the media items and tools offered, filling a tool in,
    /// editing it from the canvas and deleting it, against the stand-in back end.
    /// </summary>
    public class AddOnTests
    {
        /// <summary>Ann's agreement "Buy my bike" with Bob as its second party, opened on the canvas.</summary>
        private static (AppHost Host, Agreement Agreement) OnTheCanvas()
        {
            // SignedIn launches the app already on the agreements list, with Ann as the only user
            // and the creator of "Buy my bike".
            var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            // Bob goes into the store and the member list before any page opens, so the canvas and
            // the participant picker see him on their first load.
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe", CountryId = ViewModels.PersonBaseViewModel.USAId };
            store.Users.Add(bob);
            store.Agreements[0].MemberIds.Add(bob.Id);
            // The stand-in back end answers the place search too.
            Config.GooglePlacesApiUrl = Config.JalreVoApiUrl;
            // Tapping the row opens the details page and Edit moves on to the canvas. The caller
            // gets the host back and must dispose it, since this method has no using.
            host.Screen("tap Buy my bike");
            host.Screen("tap Edit");
            return (host, store.Agreements[0]);
        }

        [Fact]
        public void AMediaItemOpensItsPageForTheAgreement()
        {
            using var host = SignedIn("Buy my bike");
            var agreement = StoreOf(host).Agreements[0];

            // Open shows the create details page for this agreement directly, without going
            // through the list.
            Open(host, "CreateAgreementDetailsPage", "CreateAgreement", agreement);
            var offered = host.Screen("tap AddMedia");

            Assert.Contains("== AddAddOnsPage", offered);
            Assert.Contains(AppResources.AddOnsSuitcaseTitle, offered);
            // Tools such as the Pinky challenge are not on this sheet; only media items like the
            // suitcase are.
            Assert.DoesNotContain("Pinky challenge", offered);
            Assert.Contains("== AddTextPage", host.Screen("tap " + AppResources.AddOnsTextTitle));
        }

        [Fact]
        public void AddAToolWithTextDateSharesMembersAndAPlace()
        {
            // The host is disposed through a discard using, because a deconstructing declaration
            // cannot itself be a using declaration.
            var (host, agreement) = OnTheCanvas();
            using var _ = host;

            // The second tile opens the list of tools. Participation rights opens with its first
            // field, the project name, as an empty editor.
            host.Screen("item Tiles 2");
            Assert.Contains("1. Project | [editor] \"\"", host.Screen("tap Participation rights"));
            // Saving with the name empty shows a prompt and stores nothing.
            Assert.Contains("Name the project", host.Screen("tap Save"));
            Assert.Empty(agreement.Addons);

            // After the alert is dismissed, the entry numbers address the form's text entries in
            // order: 1 is the project name, and 2 and 3 are the shares that follow in the commands
            // below.
            host.Screen("answer OK");
            host.Screen("type entry 1 Garden project");
            host.Screen("date Date 2026-07-01");
            host.Screen("tap Add a participant");
            host.Screen("tap Bob Roe");
            // Bob's share is typed first; once Ann's 60 is in, the summary line lists both shares,
            // 60 and 40.
            host.Screen("type entry 3 40");
            Assert.Contains("Ann 60 · Bob 40", host.Screen("type entry 2 60"));
            // In the place picker, entry 1 is its search box. The first Save below leaves the
            // picker with the place split into name and address, and the second Save stores the
            // add-on and shows the saved message.
            host.Screen("tap Add place");
            host.Screen("type entry 1 central");
            host.Screen("tap Central Park, New York, NY 10024, USA");
            Assert.Contains("Central Park | New York, NY 10024, USA", host.Screen("tap Save"));
            Assert.Contains(AppResources.AddOnSaved, host.Screen("tap Save"));

            // The first back returns to the tool list and the second to the agreement details,
            // which now show the add-on's answers, with the date 2026-07-01 shown as "1, Jul.
            // 2026".
            Assert.Contains("Participation rights", host.Screen("back"));
            var details = host.Screen("back");
            Assert.Contains("== AgreementDetailsPage", details);
            Assert.Contains("Garden project", details);
            Assert.Contains("Starts on: | 1, Jul. 2026", details);
            Assert.Contains("60 Common Ann | [tap] 40 Common Bob", details);
            Assert.Contains("Central Park | New York, NY 10024, USA", details);
            // Exactly one add-on was stored, and it carries the participation catalogue id.
            Assert.Equal("cat-participation", Assert.Single(agreement.Addons).AddonId);
        }

        [Fact]
        public void EditItFromTheCanvasInPlace()
        {
            var (host, agreement) = OnTheCanvas();
            using var _ = host;
            host.Screen("item Tiles 2");
            // The first pass creates a Pinky challenge saying "Walk the dog". Going back leaves
            // the tool list, so the canvas shows the saved add-on.
            host.Screen("tap Pinky challenge");
            host.Screen("type entry 1 Walk the dog");
            host.Screen("tap Save");
            host.Screen("back");

            // Tapping it on the canvas reopens its form with the stored answer. This time Save
            // returns straight to the canvas.
            Assert.Contains("[editor] \"Walk the dog\"", host.Screen("tap Pinky challenge"));
            host.Screen("type entry 1 Walk the dog twice");
            Assert.Contains("== AgreementCanvasPage", host.Screen("tap Save"));

            // The edit changes the answers of the one existing add-on instead of adding a second
            // one.
            var addon = Assert.Single(agreement.Addons);
            Assert.Contains("Walk the dog twice", addon.Answers);
        }

        [Fact]
        public void DeleteItFromTheCreateDetailsPage()
        {
            using var host = SignedIn("Buy my bike");
            var agreement = StoreOf(host).Agreements[0];
            // The add-on is put straight into the store, with the first catalogue entry's
            // components as its answers, so the page lists it as row 1 when it opens.
            agreement.Addons.Add(new AgreementAddon { AddonId = "cat-pinky", Name = "Pinky challenge", Answers = AddOns.Catalogue[0].Components });

            Assert.Contains("1. Pinky challenge | [tap] Delete", Open(host, "CreateAgreementDetailsPage", "CreateAgreement", agreement));
            var shown = host.Screen("tap Delete");

            Assert.DoesNotContain("Pinky challenge", shown);
            Assert.Empty(agreement.Addons);
        }

        /// <summary>
        /// The rules the add-on jobs rest on: answers are kept once per agreement and add-on, and
        /// only the agreement's members post or delete them.
        /// </summary>
        [Fact]
        public void TheBackEndKeepsOneAddOnPerAgreementAndRefusesOthers()
        {
            using var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            var agreement = store.Agreements[0];
            // Eve has an account but is not a member of the agreement.
            var eve = new User { Email = "eve@x.example" };
            store.Users.Add(eve);
            // The requests go to the server directly, bypassing the app. Send puts a bearer token
            // issued by the store for the given user on each request, blocks on the response and
            // returns only its status code.
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            HttpStatusCode Send(HttpMethod method, string path, User user, string body = null)
            {
                var request = new HttpRequestMessage(method, path);
                request.Headers.Add("Authorization", "Bearer " + store.IssueToken(user).Value);
                // A null body sends no content, which is what the DELETE calls use.
                request.Content = body == null ? null : new StringContent(body, System.Text.Encoding.UTF8, "application/json");
                return client.SendAsync(request).Result.StatusCode;
            }
            var ann = store.FindUser(agreement.CreatorId);
            // The answers are inserted into the JSON as they are, so the strings passed here
            // contain no double quotes.
            string Post(string answers) => $"{{\"AddonId\":\"cat-iou\",\"AgreementId\":\"{agreement.Id}\",\"Answers\":\"{answers}\"}}";

            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "/api/AgreementAddon", ann, Post("first")));
            // A second post for the same agreement and add-on returns OK and replaces the first
            // answers instead of adding another entry.
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "/api/AgreementAddon", ann, Post("second")));
            // A non-member gets NotFound rather than Forbidden, and nothing is stored.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "/api/AgreementAddon", eve, Post("eve's")));
            var addon = Assert.Single(agreement.Addons);
            // The body has no name, so "IOU" comes from the back end for the cat-iou id.
            Assert.Equal(("IOU", "second"), (addon.Name, addon.Answers));
            // Eve's delete is refused with NotFound and leaves the add-on in place; only Ann's
            // delete removes it.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Delete, "/api/AgreementAddon/" + addon.Id, eve));
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Delete, "/api/AgreementAddon/" + addon.Id, ann));
            Assert.Empty(agreement.Addons);
        }
    }
}

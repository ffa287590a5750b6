/*
 * Checks the discussion board through the text screen: a second party posts messages and a picture
 * and counters the agreement, then the creator reads the board and must see them newest first
 * alongside the agreement's changes. WithBob, PublishedForBob and SignInAs come from
 * AgreementDetailsTests through the static using. Rows drops each printed row's number so asserts
 * compare content only. Further tests open the board from a notification, a push and a link, and
 * call the API directly to check its refusals.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using JalreVoApi;
using Plugin.Media;
using Xunit;
using static JalreVo.Tests.AgreementDetailsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// An agreement's discussion board on the text screen against the stand-in back end: two
    /// members' messages with the agreement's own changes, and the board opened by a push or a link.
    /// </summary>
    public class DiscussionBoardTests
    {
        /// <summary>
        /// The editor is addressed by its placeholder, and the text to type follows this prefix.
        /// </summary>
        private const string Editor = "type Write a message. . . ";

        /// <summary>The board's rows, newest first, as the screen prints them.</summary>
        private static string[] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("  ")).Select(l => l.Substring(l.IndexOf(". ") + 2)).ToArray();

        [Fact]
        public void OneMemberWritesAndSendsAPictureTheOtherSeesThemInOrderWithTheChanges()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            var photo = Path.Combine(host.DataFolder, "bike.png");
            // Writes four bytes as the photo; the stored file must match them exactly.
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
            PublishedForBob(host, bob);

            Assert.Contains("== DiscussionBoardPage", host.Screen("tap Discussion"));
            host.Screen(Editor + "Hello Ann");
            host.Screen("tap SEND");
            host.Screen(Editor + "When can I pick it up?");
            // After sending, the editor is cleared, which the screen prints as empty quotes.
            Assert.Contains("[editor Write a message. . .] \"\"", host.Screen("tap SEND"));
            // A message of a single space is sent too, but the row count below shows the board
            // doesn't keep it.
            host.Screen(Editor + " ");
            host.Screen("tap SEND");
            // This text is left in the editor when the picture is added, and it goes out with the
            // picture as one message.
            host.Screen(Editor + "The bike");
            CrossMedia.PhotoPath = photo;
            try
            {
                host.Screen("tap AddImage");
                host.Screen("answer " + AppResources.PickPhoto);
            }
            finally
            {
                CrossMedia.PhotoPath = null;
            }
            // Back leaves the board for the details page, where the counter is made.
            host.Screen("back");
            host.Screen("tap " + AppResources.CounterButton);
            host.Screen("type CounterDescription Too dear");
            host.Screen("tap " + AppResources.SendButton);

            // Switches to the creator, who reads the board.
            SignInAs(host, store.Users[0]);
            host.Screen("tap Buy my bike");
            var rows = Rows(host.Screen("tap Discussion"));

            // Five rows, newest first: the counter with its text, the picture message, the two
            // texts and the creator's change record, with no row for the blank message.
            Assert.Equal(5, rows.Length);
            Assert.StartsWith("Bob Roe has COUNTERED | Bob Roe | Too dear", rows[0]);
            Assert.StartsWith("Bob Roe | The bike", rows[1]);
            Assert.StartsWith("Bob Roe | When can I pick it up?", rows[2]);
            Assert.StartsWith("Bob Roe | Hello Ann", rows[3]);
            Assert.StartsWith("Ann Lee has MADE CHANGES", rows[4]);
            // The screen draws no pictures: the message holds the uploaded file's address.
            var file = store.Files.Single();
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4e, 0x47 }, file.Value.Bytes);
            // The message with type code 2 holds, in PictureAttached, the uploaded file's media
            // address under its store key and name.
            Assert.Contains("/media/" + file.Key + "/bike.png", store.Messages.Single(m => m.MessageType == 2).PictureAttached);
            Assert.Equal(3, store.Notifications.Count(n => n.UserId == store.Users[0].Id && n.Description.Contains("Discussion Board")));
        }

        [Fact]
        public void AMessageNotificationOpensTheBoard()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            PublishedForBob(host, bob);
            host.Screen("tap Discussion");
            host.Screen(Editor + "Hello Ann");
            host.Screen("tap SEND");

            SignInAs(host, store.Users[0]);
            host.Screen("tap Activity");
            host.Screen("tap Notifications");
            // The notification row is tapped by its text and opens the board.
            var shown = host.Screen("tap Discussion Board");

            Assert.Contains("== DiscussionBoardPage", shown);
            Assert.Contains("Bob Roe | Hello Ann", shown);
        }

        [Fact]
        public void APushOrALinkOpensTheBoardAndAPushRefreshesIt()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            // Adds a message straight to the store, bypassing the API, so the test controls what
            // the board loads.
            void Say(string text) => store.Messages.Add(new BoardMessage { DiscussionBoardId = agreement.Id, MessageType = 1, Message = text, PictureAttached = "", UserId = bob.Id });
            Say("First");

            // A push naming the agreement opens the board directly, with no error alert.
            var shown = host.Screen($"pushopen type=discussion agreement_id={agreement.Id}");
            Assert.Contains("== DiscussionBoardPage", shown);
            Assert.DoesNotContain("!! alert", shown);
            // Each row is cut at its first " | [" so only the author and text are compared.
            Assert.Equal(new[] { "Bob Roe | First" }, Rows(shown).Select(r => r.Split(" | [")[0]));

            Say("Second");
            // A push with no agreement id refreshes the board already open, so the message added
            // after opening comes first.
            Assert.StartsWith("Bob Roe | Second", Rows(host.Screen("push type=discussion"))[0]);

            // The details under the board were opened with the agreement too, and load it now.
            var details = host.Screen("back");
            Assert.Contains("== AgreementDetailsPage", details);
            Assert.DoesNotContain("!! alert", details);
            host.Screen("back");
            // A link with the agreement id opens the board again, now with both messages.
            shown = host.Screen($"link https://app.jalrevo.example/discussionBoard/{agreement.Id}");
            Assert.Contains("== DiscussionBoardPage", shown);
            Assert.Equal(2, Rows(shown).Length);
        }

        /// <summary>
        /// The board's rules: a message needs a text or a picture, and only the agreement's
        /// members read or write it.
        /// </summary>
        [Fact]
        public void TheBackEndRefusesAnEmptyMessageAndStrangers()
        {
            var (host, store, agreement, bob) = WithBob();
            using var _ = host;
            var eve = new User { Email = "eve@x.example" };
            store.Users.Add(eve);
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            HttpStatusCode Send(HttpMethod method, string path, User user)
            {
                var request = new HttpRequestMessage(method, path);
                request.Headers.Add("Authorization", "Bearer " + store.IssueToken(user).Value);
                return client.SendAsync(request).Result.StatusCode;
            }

            // Refused in turn: a member's message whose text is a single space and has no picture,
            // and a stranger writing or reading; nothing is stored.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, $"/api/DiscussionBoardMessages/AddMessage?DiscussionBoardId={agreement.Id}&Text=%20&Picture=", bob));
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, $"/api/DiscussionBoardMessages/AddMessage?DiscussionBoardId={agreement.Id}&Text=Hi", eve));
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, $"/api/DiscussionBoard?discussionBoardId={agreement.Id}&PageIndex=1&PageSize=20", eve));
            Assert.Empty(store.Messages);
        }
    }
}

/*
 * Drives the home list of agreements: its order, search, the sort choices, favourites,
 * duplicating, deleting and the empty state. SignedIn is the shared setup for the other test
 * classes too. It starts a host with a server and seeds Ann and her agreements in the Store. It
 * then writes her id and a token into Settings so the app opens without logging in, and launches
 * last. StoreOf reaches the server's Store through its service container, and Rows turns a screen
 * into the list of agreement names.
 */
using System;
using System.Linq;
using JalreVo.Helpers;
using JalreVoApi;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// The agreements list on the home page, driven on the text screen against the stand-in back end.
    /// </summary>
    public class AgreementsTests
    {
        /// <summary>
        /// Ann, signed in, with the named agreements (hers, drafts, a month apart from January on)
        /// already on the back end; the app opens on the list.
        /// </summary>
        internal static AppHost SignedIn(params string[] names)
        {
            // The server must exist before the seeding, and Launch runs last so the app reads the
            // Settings written below.
            var host = new AppHost(withServer: true);
            var store = StoreOf(host);
            var ann = new User { Email = "ann@x.example", Firstname = "Ann", Surname = "Lee" };
            store.Users.Add(ann);
            for (var i = 0; i < names.Length; i++)
            {
                // The i-th name starts on the first of month 1+i at 10:00 UTC, so three names give
                // January, February and March 2026. A thirteenth name would give month 13 and
                // throw.
                var agreement = new Agreement { CreatorId = ann.Id, Name = names[i], StartDate = new DateTimeOffset(2026, 1 + i, 1, 10, 0, 0, TimeSpan.Zero) };
                agreement.MemberIds.Add(ann.Id);
                store.Agreements.Add(agreement);
            }
            // The app takes no first-time path and sees Ann's id with a token valid for a day.
            Settings.IsFirstTime = false;
            Settings.UserId = ann.Id;
            Settings.UserAuthToken = store.IssueToken(ann).Value;
            Settings.UserAuthTokenExpiration = DateTime.Now.AddDays(1);
            host.Launch();
            return host;
        }

        /// <summary>
        /// The Store is taken from the server's services. For a host built without a server, Server
        /// is null and this throws.
        /// </summary>
        internal static Store StoreOf(AppHost host) => host.Server.Services.GetRequiredService<Store>();

        /// <summary>The agreement names in the order the list shows them.</summary>
        private static string[] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("  ")).Select(l => l.Substring(l.IndexOf(". ") + 2).Split(" | ")[0]).ToArray();

        [Fact]
        public void TheListShowsTheAgreementsAndSearchNarrowsIt()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog", "Paint the fence");

            // A search for "FENCE" still finds "Paint the fence", so the match ignores case, and
            // an empty search brings back all three.
            Assert.Equal(new[] { "Walk the dog", "Paint the fence", "Buy my bike" }, Rows(host.Screen("show")));
            Assert.Equal(new[] { "Paint the fence" }, Rows(host.Screen("type Search FENCE")));
            Assert.Equal(3, Rows(host.Screen("type Search")).Length);
        }

        [Fact]
        public void EachSortChoiceReordersTheList()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog", "Paint the fence");
            var store = StoreOf(host);
            // Walk the dog is active (1), Paint the fence waiting (2), Buy my bike a draft (6).
            store.Agreements[1].Status = 1;
            store.Agreements[2].Status = 2;

            host.Screen("tap Sort");
            // By date puts the latest start first (March, February, January). By status orders 1,
            // 2, 6. By name is alphabetical.
            Assert.Equal(new[] { "Paint the fence", "Walk the dog", "Buy my bike" }, Rows(host.Screen("answer " + AppResources.AgreementListSortByDate)));
            host.Screen("tap Sort");
            Assert.Equal(new[] { "Walk the dog", "Paint the fence", "Buy my bike" }, Rows(host.Screen("answer " + AppResources.AgreementListSortByStatus)));
            host.Screen("tap Sort");
            Assert.Equal(new[] { "Buy my bike", "Paint the fence", "Walk the dog" }, Rows(host.Screen("answer " + AppResources.AgreementListSortByName)));
        }

        [Fact]
        public void FavouriteMarksOneAndTappingAgainUnmarksIt()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog");
            var store = StoreOf(host);
            var ann = store.Users[0];

            // In the list's order, row 2 is "Buy my bike", which is Agreements[0]. Marking it
            // stores Ann's id in its FavoriteIds, and tapping again clears it.
            var marked = host.Screen("tap Favorite 2");
            Assert.Contains("2. Buy my bike | ★ |", marked);
            Assert.DoesNotContain("Walk the dog | ★", marked);
            Assert.Equal(new[] { ann.Id }, store.Agreements[0].FavoriteIds);

            Assert.DoesNotContain("★", host.Screen("tap Favorite 2"));
            Assert.Empty(store.Agreements[0].FavoriteIds);
        }

        [Fact]
        public void DuplicateAddsACopy()
        {
            using var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            var ann = store.Users[0];

            // The copy appears in the list with a toast and goes into the store with a new id and
            // the same creator.
            var shown = host.Screen("tap Duplicate");

            Assert.Contains("Copy of Buy my bike", shown);
            Assert.Contains("(toast: " + AppResources.AgreementDuplicated + ")", shown);
            var copy = store.Agreements[1];
            Assert.Equal(ann.Id, copy.CreatorId);
            Assert.NotEqual(store.Agreements[0].Id, copy.Id);
        }

        [Fact]
        public void DeleteAsksAndOnYesRemovesIt()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog");
            var store = StoreOf(host);

            // Delete asks first. No keeps both rows and status 6, while Yes removes the row, shows
            // a toast and sets status 5, with the agreement still in the store.
            Assert.Contains($"!! alert \"{AppResources.ContextActionDelete}\": {AppResources.DeleteAgreementConfirmation}", host.Screen("tap Delete 2"));
            Assert.Equal(2, Rows(host.Screen("answer " + AppResources.NoButton)).Length);
            Assert.Equal(6, store.Agreements[0].Status);

            host.Screen("tap Delete 2");
            var shown = host.Screen("answer " + AppResources.YesButton);

            Assert.Equal(new[] { "Walk the dog" }, Rows(shown));
            Assert.Contains("(toast: " + AppResources.AgreementDeleted + ")", shown);
            Assert.Equal(5, store.Agreements[0].Status);
        }

        [Fact]
        public void DeletingAnAgreementSomeoneElseCreatedIsRefusedAndItStays()
        {
            using var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            // With another user as creator, the delete fails with an error toast and the row
            // stays.
            store.Agreements[0].CreatorId = Guid.NewGuid().ToString();

            host.Screen("tap Delete");
            var shown = host.Screen("answer " + AppResources.YesButton);

            Assert.Contains("(toast: " + AppResources.AgreementDeleteError + ")", shown);
            Assert.Equal(new[] { "Buy my bike" }, Rows(shown));
        }

        [Fact]
        public void WithNoAgreementsTheEmptyStateShows()
        {
            // With no names there are no agreements, so the list shows the empty title and a
            // button to create one.
            using var host = SignedIn();

            var shown = host.Screen("show");

            Assert.Contains(AppResources.EmptyAgreementsTitle, shown);
            Assert.Contains("[button] " + AppResources.CreateAnAgreement, shown);
        }
    }
}

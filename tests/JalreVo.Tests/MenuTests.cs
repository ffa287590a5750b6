/*
 * Checks the side menu by tapping each entry by its resource title and asserting the type of
 * AppHost.CurrentPage. It also checks that sign-out returns to the login page, empties the stored
 * token and leaves the per-user push topic. Each test starts from AgreementsTests.SignedIn and
 * disposes the host when it ends.
 */
using System;
using System.Linq;
using JalreVo.Helpers;
using JalreVo.Views;
using Plugin.FirebasePushNotification;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// The side menu, each entry tapped by its title on the text screen.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void EachMenuEntryOpensItsPage()
        {
            using var host = AgreementsTests.SignedIn();
            // Each pair links a menu title to the page type it must open. The entries are tapped
            // in this order, so every tap starts from the page the previous entry opened.
            var entries = new (string Title, Type Page)[]
            {
                (AppResources.MenuAboutUs, typeof(AboutUsPage)),
                (AppResources.MenuTipsAndTricks, typeof(TipsAndTricksPage)),
                (AppResources.MenuJalreVoStore, typeof(JalreVoStorePage)),
                (AppResources.MenuAccountSettings, typeof(AccountSettingsPage)),
                (AppResources.MenuInvitePeople, typeof(InvitePeoplePage)),
                (AppResources.Calendar, typeof(CalendarPage)),
                (AppResources.MenuMembership, typeof(Views.Membership.MembershipPage)),
                (AppResources.UserProfileTitle, typeof(UserProfilePage)),
                (AppResources.MenuHome, typeof(HomePage)),
            };

            foreach (var (title, page) in entries)
            {
                // The menu is opened again on every pass because the previous tap navigated away
                // from it.
                host.Screen("menu");
                var shown = host.Screen("tap " + title);
                Assert.IsType(page, AppHost.CurrentPage);
                if (page == typeof(AboutUsPage))
                {
                    // About Us must show the current version from the version-tracking plugin,
                    // with a v in front of it.
                    Assert.Contains("v" + Plugin.VersionTracking.CrossVersionTracking.Current.CurrentVersion, shown);
                }
            }
        }

        [Fact]
        public void SignOutEndsAtTheLoginPageWithNoTokenStored()
        {
            using var host = AgreementsTests.SignedIn();
            host.Screen("menu");

            var shown = host.Screen("tap " + AppResources.MenuSignOut);

            Assert.Contains("== LoginPage", shown);
            Assert.Equal(string.Empty, Settings.UserAuthToken);
            // Sign-out must also unsubscribe the topic built from user_ followed by
            // Settings.UserId.
            Assert.DoesNotContain("user_" + Settings.UserId, CrossFirebasePushNotification.Current.SubscribedTopics);
        }
    }
}

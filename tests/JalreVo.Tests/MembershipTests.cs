/*
 * Drives the membership screens through the text-driven AppHost. Each test signs in with
 * AgreementsTests.SignedIn, reaches the plan list from the side menu and reads back what
 * host.Screen renders. A BUY tap completes only when CrossInAppBilling.PurchasedProductIds holds
 * the product. The back-end Store from AgreementsTests.StoreOf records the user's subscription
 * level and a log of subscription actions. PurchasedProductIds is static and shared between tests,
 * so the test that fills it also empties it in a finally block.
 */
using System.Linq;
using JalreVo.Helpers;
using JalreVo.Views.Membership;
using JalreVoApi;
using Plugin.InAppBilling;
using Xunit;

namespace JalreVo.Tests
{
    /// <summary>
    /// The plans from the side menu, a plan's details and its purchase through the store stand-in.
    /// </summary>
    public class MembershipTests
    {
        /// <summary>
        /// Taps the menu, then the membership entry, then the plan's full rendered title, and
        /// returns the text of the details screen; the caller must pass a host that is already
        /// signed in.
        /// </summary>
        private static string OpenPlan(AppHost host, string plan)
        {
            host.Screen("menu");
            host.Screen("tap " + AppResources.MenuMembership);
            return host.Screen("tap " + plan);
        }

        [Fact]
        public void ThePlansShowWithPricesAndAddOnsAndAPlanOpens()
        {
            using var host = AgreementsTests.SignedIn();
            host.Screen("menu");

            // Each plan title renders as its name, a dash and its price, and the Business deal
            // add-on is listed on the same screen.
            var plans = host.Screen("tap " + AppResources.MenuMembership);
            Assert.Contains("Free - Free", plans);
            Assert.Contains("Basic - $4.99", plans);
            Assert.Contains("Prime - $9.99", plans);
            Assert.Contains("Business deal", plans);

            // The tap uses the exact rendered title, so changing a price breaks this tap as well
            // as the assertions above.
            var details = host.Screen("tap Prime - $9.99");
            Assert.IsType<MembershipDetailsPage>(AppHost.CurrentPage);
            Assert.Contains("Music rights", details);
            Assert.Contains("[button detailsButton] BUY", details);
        }

        [Fact]
        public void APurchaseTheStoreDoesNotCompleteLeavesTheUserOnTheFreePlan()
        {
            using var host = AgreementsTests.SignedIn();
            var store = AgreementsTests.StoreOf(host);
            OpenPlan(host, "Basic - $4.99");

            // PurchasedProductIds is empty here, so the billing plugin does not report Basic as
            // bought.
            var shown = host.Screen("tap BUY");

            Assert.Contains(AppResources.MembershipNotPurchased, shown);
            // The subscription stays at 1 in both the Store and Settings, and the log holds
            // exactly two actions, 1 then 3, in that order.
            Assert.Equal(1, store.Users[0].Subscription);
            Assert.Equal(1, Settings.UserSubscription);
            Assert.Equal(new[] { 1, 3 }, store.SubscriptionLogs.Select(l => l.Action));
        }

        [Fact]
        public void APurchaseATestSetsSubscribesTheUserUntilTheCheckFindsItGone()
        {
            using var host = AgreementsTests.SignedIn();
            var store = AgreementsTests.StoreOf(host);
            try
            {
                // With the Basic product id in the set, the billing plugin reports it as
                // purchased, so the BUY tap completes.
                CrossInAppBilling.PurchasedProductIds.Add(AppConstants.BasicSubscription);
                OpenPlan(host, "Basic - $4.99");

                var shown = host.Screen("tap BUY");

                Assert.Contains(string.Format(AppResources.MembershipPurchased, "Basic"), shown);
                // The Store and Settings both move to 2, and the details page no longer renders
                // its BUY button.
                Assert.Equal(2, store.Users[0].Subscription);
                Assert.Equal(2, Settings.UserSubscription);
                Assert.DoesNotContain("[button detailsButton] BUY", shown);

                // Still held: the check on coming back keeps the plan.
                host.Screen("sleep");
                host.Screen("resume");
                Assert.Equal(2, store.Users[0].Subscription);

                // With the set emptied, the check run on resume finds the product gone. It drops
                // the Store back to 1 and Settings to Free or lower.
                CrossInAppBilling.PurchasedProductIds.Clear();
                host.Screen("sleep");
                host.Screen("resume");
                Assert.Equal(1, store.Users[0].Subscription);
                Assert.True(Settings.UserSubscription <= (int)SubscriptionType.Free);
            }
            finally
            {
                // PurchasedProductIds is static, so it is cleared even when an assertion fails;
                // otherwise later tests would see a purchase.
                CrossInAppBilling.PurchasedProductIds.Clear();
            }
        }
    }
}

/*
 * Launches with first-run state and checks that the tour view model has one item for each
 * QuickTourStep value, in declaration order. pick moves the carousel, and the number picked
 * matches the position rendered out of 7. Skip shows on earlier positions; only the last offers Go
 * to my agreements, which leads to login and clears Settings.IsFirstTime.
 */
using System;
using System.Linq;
using JalreVo.Helpers;
using JalreVo.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    public class QuickTourTests
    {
        [Fact]
        public void TourOnFirstLaunchThenSkipOpensLogin()
        {
            using var host = new AppHost();
            host.Launch();
            var viewModel = (QuickTourPageViewModel)Application.Current.MainPage.BindingContext;
            Assert.Equal(Enum.GetValues<QuickTourStep>(), viewModel.Items.Select(item => item.Step));

            var first = host.Screen("show");
            Assert.Contains("1/7: [image quicktour_welcome.png]", first);
            Assert.Contains("[tap SkipView]", first);
            Assert.DoesNotContain("Go to my agreements", first);

            // Picking 3 shows position 3, whose image is quicktour_step2.png.
            var step2 = host.Screen("pick CarouselQuicktour 3");
            Assert.Contains("3/7: [image quicktour_step2.png]", step2);
            Assert.Contains("[tap SkipView]", step2);

            var last = host.Screen("pick CarouselQuicktour 7");
            Assert.Contains("7/7: [image quicktour_finish.png]", last);
            Assert.Contains("Go to my agreements", last);
            Assert.DoesNotContain("[tap SkipView]", last);

            var after = host.Screen("tap Go to my agreements");
            Assert.Contains("== LoginPage", after);
            // Finishing the tour clears IsFirstTime, so later launches skip it.
            Assert.False(Settings.IsFirstTime);
        }
    }
}

/*
 * Checks start-up. With the tour done and a token that is empty or past its expiry, Launch shows
 * LoginPage inside a NavigationPage and empties the token. It also checks that the ITextMeter
 * resolved from the launched app's container gives a larger size for text that wraps at width 200.
 */
using System;
using JalreVo.Helpers;
using JalreVo.Services;
using JalreVo.Views;
using Prism.Ioc;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("expired")]
        public void LaterLaunchWithoutAValidTokenShowsLoginInsideNavigationPage(string token)
        {
            using var host = new AppHost();
            Settings.IsFirstTime = false;
            Settings.UserAuthToken = token;
            // The expiry is a minute in the past, so the empty token and the expired one are both
            // treated as invalid.
            Settings.UserAuthTokenExpiration = DateTime.Now.AddMinutes(-1);
            host.Launch();

            var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            Assert.IsType<LoginPage>(navigation.CurrentPage);
            Assert.Equal(string.Empty, Settings.UserAuthToken);
        }

        [Fact]
        public void TextMeterMeasuresWrappedTextTaller()
        {
            using var host = new AppHost();
            var meter = host.Launch().Container.Resolve<ITextMeter>();

            // Both calls use the same width and third argument, so only the text differs and only
            // the longer sentence wraps.
            Assert.True(meter.MeasureTextSize("A sentence long enough to wrap", 200, 20) > meter.MeasureTextSize("Short", 200, 20));
        }
    }
}

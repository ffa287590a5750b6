using System;
using System.Linq;
using JalreVo.Helpers;
using JalreVo.Services;
using JalreVo.ViewModels;
using JalreVo.Views;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace JalreVo.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchShowsTheQuickTourWithItsItems()
        {
            using var host = new AppHost();
            host.Launch();

            var page = Assert.IsType<QuickTourPage>(Application.Current.MainPage);
            var viewModel = Assert.IsType<QuickTourPageViewModel>(page.BindingContext);
            Assert.Equal(Enum.GetValues<QuickTourStep>(), viewModel.Items.Select(item => item.Step));
        }

        [Fact]
        public void LaterLaunchWithoutTokenShowsLoginInsideNavigationPage()
        {
            using var host = new AppHost();
            Settings.IsFirstTime = false;
            host.Launch();

            var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            Assert.IsType<LoginPage>(navigation.CurrentPage);
        }

        [Fact]
        public void SkippingTheTourEndsItAndShowsLogin()
        {
            using var host = new AppHost();
            host.Launch();
            var viewModel = (QuickTourPageViewModel)Application.Current.MainPage.BindingContext;

            viewModel.OnSkipCommand.Execute();
            MainLooper.RunUntilIdle(TimeSpan.FromSeconds(30));

            Assert.False(Settings.IsFirstTime);
            Assert.IsType<LoginPage>(AppHost.CurrentPage);
        }

        [Fact]
        public void TextMeterMeasuresWrappedTextTaller()
        {
            using var host = new AppHost();
            var app = host.Launch();
            var meter = app.Container.Resolve<ITextMeter>();

            var oneLine = meter.MeasureTextSize("Short", 200, 20);
            var twoLines = meter.MeasureTextSize("A sentence long enough to wrap", 200, 20);

            Assert.True(twoLines > oneLine, $"{twoLines} <= {oneLine}");
        }
    }
}

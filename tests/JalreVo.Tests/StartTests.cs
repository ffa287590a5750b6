using JalreVo.Helpers;
using JalreVo.Views;
using Xamarin.Forms;
using Xunit;

namespace JalreVo.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaterLaunchWithoutTokenShowsLoginInsideNavigationPage()
        {
            using var host = new AppHost();
            Settings.IsFirstTime = false;
            host.Launch();

            var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            Assert.IsType<LoginPage>(navigation.CurrentPage);
        }
    }
}

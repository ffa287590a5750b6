/*
 * Page code-behind that builds its compiled XAML layout and hides the navigation bar of any
 * hosting NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static FFImageLoading.Forms.CachedImage;
using JalreVo.Helpers.Behaviors;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreedAgreementPage : ContentPage
    {
        public AgreedAgreementPage()
        {
            InitializeComponent();

            // Otherwise a hosting NavigationPage would draw its title bar and back button above
            // the content.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

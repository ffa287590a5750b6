/*
 * Builds the page from its XAML markup and hides any navigation bar.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class CounterAgreementPage : ContentPage
    {
        public CounterAgreementPage()
        {
            InitializeComponent();

            // Takes effect only when the page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

/*
 * Shows the registration page without a navigation bar and ignores the hardware back button.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so this page stays open.
            return true;
        }
    }
}

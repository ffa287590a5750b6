using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            // Like the login page it is pushed from, it has its own Cancel button instead of a bar.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

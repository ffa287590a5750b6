/*
 * Code-behind for a Xamarin.Forms page whose layout is defined and compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AccountSettingsPage : ContentPage
    {
        public AccountSettingsPage ()
        {
            // Builds the XAML-declared content; without it the page shows nothing.
            InitializeComponent ();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class InvitePeoplePage : ContentPage
    {
        public InvitePeoplePage ()
        {
            // Generated from the paired XAML; it must run before any named element is used.
            InitializeComponent ();
        }
    }
}

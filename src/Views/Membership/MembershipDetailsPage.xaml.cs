/*
 * Backs a Xamarin.Forms page whose XAML layout is compiled ahead of time; construction only loads
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
namespace JalreVo.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipDetailsPage : ContentPage
    {
        public MembershipDetailsPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

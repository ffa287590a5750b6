/*
 * A Xamarin.Forms page whose layout comes from compiled XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipPage : ContentPage
    {
        public MembershipPage()
        {
            InitializeComponent();
        }
    }
}

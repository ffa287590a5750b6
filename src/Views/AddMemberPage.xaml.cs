/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class AddMemberPage : ContentPage
    {
        public AddMemberPage()
        {
            // Builds the XAML-declared controls; they are unusable before this call.
            InitializeComponent();
        }
    }
}

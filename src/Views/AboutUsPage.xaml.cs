/*
 * Xamarin.Forms page whose constructor loads its layout defined in XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class AboutUsPage : ContentPage
    {
        public AboutUsPage()
        {
            InitializeComponent();
        }
    }
}

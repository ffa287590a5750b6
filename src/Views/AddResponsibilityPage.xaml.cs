/*
 * Builds the responsibility page from its XAML and has no other logic.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class AddResponsibilityPage : ContentPage
    {
        public AddResponsibilityPage()
        {
            InitializeComponent();
        }
    }
}

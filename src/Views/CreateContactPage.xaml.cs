/*
 * Code-behind that only loads this page's layout from XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class CreateContactPage : ContentPage
    {
        public CreateContactPage()
        {
            InitializeComponent();
        }
    }
}

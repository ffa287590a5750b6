/*
 * Code-behind whose constructor only loads the page's XAML layout.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class CreateMemberPage : ContentPage
    {
        public CreateMemberPage()
        {
            InitializeComponent();
        }
    }
}

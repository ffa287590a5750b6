/*
 * Code-behind that only loads the page's XAML layout, nothing more.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class CreateAgreementDetailsPage : ContentPage
    {
        public CreateAgreementDetailsPage()
        {
            InitializeComponent();
        }
    }
}

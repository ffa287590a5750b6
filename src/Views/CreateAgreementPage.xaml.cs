/*
 * Code-behind whose only work is loading the page's XAML layout.
 */
using Xamarin.Forms;

namespace JalreVo.Views
{
    public partial class CreateAgreementPage : ContentPage
    {
        public CreateAgreementPage()
        {
            InitializeComponent();
        }
    }
}

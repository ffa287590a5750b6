/*
 * Code-behind for a list cell; its layout and bindings come solely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailTitleViewCell : ViewCell
    {
        public AgreementDetailTitleViewCell()
        {
            // Creates the XAML-declared children; skipping it leaves the cell without a view.
            InitializeComponent();
        }
    }
}

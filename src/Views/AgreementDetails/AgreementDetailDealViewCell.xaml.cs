/*
 * A Xamarin.Forms list cell whose visual content is declared entirely in its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailDealViewCell : ViewCell
    {
        public AgreementDetailDealViewCell()
        {
            // Builds the XAML-declared views; without this call the cell would render empty.
            InitializeComponent();
        }
    }
}

/*
 * Xamarin.Forms list cell whose content comes entirely from its XAML markup.
 */
namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailDateViewCell : global::Xamarin.Forms.ViewCell
    {
        public AgreementDetailDateViewCell()
        {
            // Without this call the paired XAML is never loaded.
            InitializeComponent();
        }
    }
}

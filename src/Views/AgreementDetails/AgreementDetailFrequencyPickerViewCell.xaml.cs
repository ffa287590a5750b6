/*
 * Code-behind for a list cell whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailFrequencyPickerViewCell : ViewCell
    {
        public AgreementDetailFrequencyPickerViewCell()
        {
            // Builds the cell's controls from that XAML.
            InitializeComponent();
        }
    }
}

/*
 * Cell code-behind that adds no logic; its view is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailTimespanViewCell : ViewCell
    {
        public AgreementDetailTimespanViewCell()
        {
            // Builds the declared view tree when the cell is constructed.
            InitializeComponent();
        }
    }
}

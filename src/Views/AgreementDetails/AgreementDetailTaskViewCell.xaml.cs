/*
 * Code-behind for a list cell whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailTaskViewCell : ViewCell
    {
        public AgreementDetailTaskViewCell()
        {
            // Loads the XAML layout, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}

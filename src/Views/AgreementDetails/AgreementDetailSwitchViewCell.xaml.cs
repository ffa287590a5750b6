/*
 * Code-behind for a ViewCell; its constructor loads the paired XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailSwitchViewCell : ViewCell
    {
        public AgreementDetailSwitchViewCell()
        {
            InitializeComponent();
        }
    }
}

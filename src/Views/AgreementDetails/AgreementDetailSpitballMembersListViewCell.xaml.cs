/*
 * Xamarin.Forms list cell whose layout comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailSpitballMembersListViewCell : ViewCell
    {
        public AgreementDetailSpitballMembersListViewCell()
        {
            // Builds the XAML-defined content; without it the cell renders empty.
            InitializeComponent();
        }
    }
}

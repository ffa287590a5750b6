/*
 * Code-behind for a list cell defined in XAML; its constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Core.Models.AgreementDetails;
using JalreVo.Events.AgreementDetailEvents;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailSpitballMembersViewCell : ViewCell
    {
        public AgreementDetailSpitballMembersViewCell()
        {
            // Builds the cell's view from the XAML; elements named in the markup stay unset until
            // this call returns.
            InitializeComponent();
        }
    }
}

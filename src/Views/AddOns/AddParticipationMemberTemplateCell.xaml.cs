/*
 * Code-behind for a XAML-defined list cell whose constructor loads its compiled layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddParticipationMemberTemplateCell : ViewCell
    {
        public AddParticipationMemberTemplateCell()
        {
            InitializeComponent();
        }
    }
}

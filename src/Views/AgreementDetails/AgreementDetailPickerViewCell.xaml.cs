/*
 * Code-behind for a list cell whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailPickerViewCell : ViewCell
    {
        public AgreementDetailPickerViewCell()
        {
            // Loads the compiled XAML into the cell, so this must run first.
            InitializeComponent();
        }
    }
}

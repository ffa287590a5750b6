/*
 * Code-behind for a list cell whose layout lives in its XAML, compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailEditorViewCell : ViewCell
    {
        public AgreementDetailEditorViewCell()
        {
            // Builds the XAML-declared view; without this call the cell renders empty.
            InitializeComponent();
        }
    }
}
